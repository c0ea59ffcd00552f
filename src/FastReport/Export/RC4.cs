/*
 * Implements the RC4 stream cipher: SetKey scrambles a 256-byte permutation from the key, and
 * Transform XORs data with a keystream drawn from it, so one call both encrypts and decrypts.
 */
namespace FastReport.Export
{
    internal class RC4
    {
        /// <summary>
        /// Transform keeps swapping this permutation, so each call continues from the state left by
        /// the last one.
        /// </summary>
        private byte[] state;
        public RC4()
        {
            state = new byte[256];
        }
        public void SetKey(byte[] key)
        {
            byte[] keyBuffer = new byte[256];
            int keyLength = key.GetLength(0);
            int index;
            if (key.Length > 0)
            {
                if (keyLength <= 256)
                {
                    for (index = 0; index < 256; index++)
                    {
                        state[index] = (byte)index;
                        // Repeats the key to fill 256 bytes; with a 5-byte key, keyBuffer[7] is
                        // key[2].
                        keyBuffer[index] = key[index % keyLength];
                    }
                }
            }
            byte j = 0;
            for (int i = 0; i < 256; i++)
            {
                // Byte arithmetic wraps modulo 256, keeping j a valid index.
                j = (byte)(j + state[i] + keyBuffer[i]);
                byte temp = state[i];
                state[i] = state[j];
                state[j] = temp;
            }
        }
        public byte[] Transform(byte[] data)
        {
            byte x = 0;
            byte y = 0;
            int length = data.GetLength(0);
            byte[] result = new byte[length];
            for (int index = 0; index < length; index++)
            {
                x++;
                y += state[x];
                byte temp = state[x];
                state[x] = state[y];
                state[y] = temp;
                result[index] = (byte)(data[index] ^ state[(byte)(state[x] + state[y])]);
            }
            return result;
        }
    }
}

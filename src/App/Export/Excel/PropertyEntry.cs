namespace App.Export.Excel {
    /// <summary>One property of a property-set section, as PropertyStorageReader reads it.</summary>
    internal class PropertyEntry {
        /// <summary>The property id.</summary>
        internal uint cff07304e447a96469022c4a005d41e11;
        /// <summary>The offset of the property's value from the start of its section.</summary>
        internal uint c3c1352ef2edd1dab493741863ff583ad;
        /// <summary>The value's type (2, 3, 11, 30, 64...).</summary>
        internal uint c01bd697ae396951e50bfbc2973341c4a;
        /// <summary>The value of a 4-byte type.</summary>
        internal uint c9a9d3020b1e16b267e223f179ddfee05;
    }
}

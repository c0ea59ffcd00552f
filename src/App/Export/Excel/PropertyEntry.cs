namespace App.Export.Excel {
    /// <summary>One property of a property-set section, as PropertyStorageReader reads it.</summary>
    internal class PropertyEntry {
        /// <summary>The property id.</summary>
        internal uint Id;
        /// <summary>The offset of the property's value from the start of its section.</summary>
        internal uint Offset;
        /// <summary>The value's type (2, 3, 11, 30, 64...).</summary>
        internal uint Type;
        /// <summary>The value of a 4-byte type.</summary>
        internal uint Value;
    }
}

/*
 * Named choices for ticket content: alignment, barcode symbology, value formatting, and whether a
 * value comes from a column formula, parameter or print function.
 */
using System;

namespace CalraLin;

public enum TickxAlign {
    Left,
    Center,
    Right
}

public enum TickxBarcodeKind {
    UpcA,
    Ean13,
    Ean8,
    Code39,
    Itf,
    Codabar,
    Code93,
    Code128,
    Qr
}

public enum TickxFormatKind {
    General,
    Number,
    Currency,
    Percent,
    Custom,
    Boolean
}

public enum TickxValueKind {
    /// <summary>Spaltenformel.</summary>
    Column,
    /// <summary>Parameter.</summary>
    Parameter,
    /// <summary>Druckfunktion.</summary>
    Expression
}

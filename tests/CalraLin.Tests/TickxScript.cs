// The compiled script of the T6 test's ticket, as the designer would generate it: Bind loads this
// assembly's bytes, checks their SHA-256 and calls Calc with the expression id.
namespace CalraLin.Generated;

public class TickxScript
{
    public Func<string, object?> ColumnValue = null!;
    public Func<string, object?> ParameterValue = null!;
    public Func<string, object?[], object?> Function = null!;

    public object Calc(int id) => id switch
    {
        1 => (int)ColumnValue("LIGNES_V.Qty")! * (decimal)ColumnValue("LIGNES_V.Price")!,
        _ => throw new ArgumentOutOfRangeException(nameof(id))
    };
}

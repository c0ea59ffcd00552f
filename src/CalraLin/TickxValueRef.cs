/*
 * Points at a value by kind, name or expression number. ExpressionId starts at -1.
 */
namespace CalraLin {
public sealed class TickxValueRef {
    public TickxValueKind Kind; public string Name; public int ExpressionId;
    public TickxValueRef() { ExpressionId = -1; }
}
}

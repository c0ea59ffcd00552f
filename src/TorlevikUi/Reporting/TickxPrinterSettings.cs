namespace TorlevikUi.Reporting;

/// <summary>Settings of a network receipt printer: code page, cut, cash drawer, address and timeout.</summary>
public sealed class TickxPrinterSettings
{
    public int CodePage { get; set; } = 858;
    public bool Cut { get; set; } = true;
    public bool OpenCashDrawer { get; set; }
    public string Host { get; set; } = "";
    public int Port { get; set; } = 9100;
    public int TimeoutMilliseconds { get; set; } = 5000;
}

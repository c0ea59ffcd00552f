using System.ComponentModel;

namespace FastReport.Utils
{
  /// <summary>A property category whose name is a resource text (key "Properties,Categories," + the category).</summary>
  public class SRCategoryAttribute : CategoryAttribute
  {
    public SRCategoryAttribute(string category) : base(category)
    {
    }

    protected override string GetLocalizedString(string value)
    {
      return Res.Get("Properties,Categories," + value);
    }
  }
}

namespace Checkup.Client.WPF.Usercontrols
{
    /// <summary>
    /// A TextBoxEx for numbers; the bindings parse its text.
    /// </summary>
    public class NumericBox : TextBoxEx
    {
    }
}

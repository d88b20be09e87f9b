namespace Checkup.Client.Core.ViewModels.Operations
{    
    /// <summary>
    /// Crop modes supported
    /// </summary>
    public enum SpirometryCropMode { None, Old, New, Customizing, Custom }
}

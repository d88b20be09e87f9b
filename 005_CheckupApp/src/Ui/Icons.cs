/*
 * A fixed set of 24×24 line icons, each parsed once from path markup by a static initializer and
 * frozen, so the shared instances are read-only and usable from any thread. Two switches map a
 * block kind or a status to one of them; the remaining fields are read directly.
 */
using System.Windows.Media;
using Checkup.Core;

namespace Checkup.App.Ui;

/// <summary>
/// Своя линейная графика вместо эмодзи: 24×24, штрих 1.8, скругления.
/// Геометрия парсится один раз и заморожена.
/// </summary>
public static class Icons
{
    /// <summary>
    /// Kinds not listed fall back to Gear.
    /// </summary>
    public static Geometry ForBlock(BlockKind kind) => kind switch
    {
        BlockKind.Battery      => Battery,
        BlockKind.Crashes      => Crashes,
        BlockKind.Memory       => Memory,
        BlockKind.SystemDrive  => DriveSpace,
        BlockKind.Cooling      => Thermometer,
        BlockKind.Storage      => Disk,
        BlockKind.Startup      => Power,
        _                      => Gear,
    };

    /// <summary>
    /// Every value other than the four listed maps to StatusUnchecked.
    /// </summary>
    public static Geometry ForStatus(Status status) => status switch
    {
        Status.Normal        => StatusNormal,
        Status.Warning       => StatusWarning,
        Status.Problem       => StatusProblem,
        Status.NotApplicable => StatusNotApplicable,
        _                    => StatusUnchecked,
    };

    /// <summary>
    /// Freezing makes the geometry read-only; a later attempt to change it throws.
    /// </summary>
    private static Geometry Make(string data) { var g = Geometry.Parse(data); g.Freeze(); return g; }
    /// <summary>
    /// A circle of radius 9 around (12,12). An arc ending at its own start draws nothing, so it
    /// ends 0.01 short, takes the long way via the large-arc flag, and Z closes the gap. The
    /// trailing space lets another path follow.
    /// </summary>
    private const string Circle = "M12,3 A9,9 0 1 1 11.99,3 Z ";

    /// <summary>
    /// Each M starts a separate figure; the rounded body is closed with Z while the short vertical
    /// lines stay open.
    /// </summary>
    public static readonly Geometry Battery = Make("M3,7 H17 A2,2 0 0 1 19,9 V15 A2,2 0 0 1 17,17 H3 A2,2 0 0 1 1,15 V9 A2,2 0 0 1 3,7 Z M22,10.5 V13.5 M5,10.5 V13.5 M8.5,10.5 V13.5");
    public static readonly Geometry Crashes = Make("M4,3.5 H20 A2,2 0 0 1 22,5.5 V14.5 A2,2 0 0 1 20,16.5 H4 A2,2 0 0 1 2,14.5 V5.5 A2,2 0 0 1 4,3.5 Z M8,20.5 H16 M12,16.5 V20.5 M9,8 V8.8 M15,8 V8.8 M8.6,13 Q12,10.2 15.4,13");
    public static readonly Geometry Memory = Make("M2,6.5 H22 V15 H2 Z M5.5,9 H8.5 V12.5 H5.5 Z M10.5,9 H13.5 V12.5 H10.5 Z M15.5,9 H18.5 V12.5 H15.5 Z M5,15 V18.5 M9,15 V18.5 M15,15 V18.5 M19,15 V18.5");
    public static readonly Geometry DriveSpace = Make(Circle + "M12,3 V12 H21");
    public static readonly Geometry Thermometer = Make("M10,14.3 V5 A2,2 0 0 1 14,5 V14.3 A4,4 0 1 1 10,14.3 Z M12,17.8 V9");
    /// <summary>
    /// Near-zero segments such as V16.1 are 0.1 units long, so what shows of them comes from the
    /// pen that strokes them.
    /// </summary>
    public static readonly Geometry Disk = Make("M2,13 L5,6.2 A1.6,1.6 0 0 1 6.4,5.2 H17.6 A1.6,1.6 0 0 1 19,6.2 L22,13 M2,13 H22 V17.5 A1.5,1.5 0 0 1 20.5,19 H3.5 A1.5,1.5 0 0 1 2,17.5 Z M6,16 V16.1 M9.5,16 V16.1");
    public static readonly Geometry Power = Make("M12,2.5 V11 M6.4,7 A8.2,8.2 0 1 0 17.6,7");
    /// <summary>
    /// Both rings use the same 0.01-short arc as Circle, with radii 3 and 6.5 around (12,12); the
    /// eight lines radiate outward from them.
    /// </summary>
    public static readonly Geometry Gear = Make("M12,9 A3,3 0 1 1 11.99,9 Z M12,5.5 A6.5,6.5 0 1 1 11.99,5.5 Z M12,2.5 V5.5 M12,18.5 V21.5 M2.5,12 H5.5 M18.5,12 H21.5 M5.3,5.3 L7.4,7.4 M16.6,16.6 L18.7,18.7 M18.7,5.3 L16.6,7.4 M5.3,18.7 L7.4,16.6");
    /// <summary>
    /// Neither switch returns this or the following icons up to the Status ones; they are read
    /// through their fields.
    /// </summary>
    public static readonly Geometry Cpu = Make("M8,6 H16 A2,2 0 0 1 18,8 V16 A2,2 0 0 1 16,18 H8 A2,2 0 0 1 6,16 V8 A2,2 0 0 1 8,6 Z M10,10 H14 V14 H10 Z M10,2.5 V6 M14,2.5 V6 M10,18 V21.5 M14,18 V21.5 M2.5,10 H6 M2.5,14 H6 M18,10 H21.5 M18,14 H21.5");
    public static readonly Geometry Gpu = Make("M2.5,4 V20 M2.5,6 H20.5 A1,1 0 0 1 21.5,7 V16 A1,1 0 0 1 20.5,17 H2.5 M14.5,8.5 A3,3 0 1 1 14.49,8.5 Z M6,9.5 H9 M6,13.5 H9 M7,17 V20 H15 V17");
    public static readonly Geometry Diagnostics = Make("M10.5,3.5 A7,7 0 1 1 10.49,3.5 Z M15.6,15.6 L21,21 M7.6,10.6 L9.8,12.8 L13.6,8.8");
    public static readonly Geometry Pulse = Make("M2,12 H6 L9,4.5 L15,19.5 L18,12 H22");
    public static readonly Geometry Sliders = Make("M3,6 H12.5 M17.5,6 H21 M15,3.5 A2.5,2.5 0 1 1 14.99,3.5 Z M3,12 H6.5 M11.5,12 H21 M9,9.5 A2.5,2.5 0 1 1 8.99,9.5 Z M3,18 H14.5 M19.5,18 H21 M17,15.5 A2.5,2.5 0 1 1 16.99,15.5 Z");
    /// <summary>
    /// Reuses the first three figures of Crashes; only the small square inside differs.
    /// </summary>
    public static readonly Geometry Desktop = Make("M4,3.5 H20 A2,2 0 0 1 22,5.5 V14.5 A2,2 0 0 1 20,16.5 H4 A2,2 0 0 1 2,14.5 V5.5 A2,2 0 0 1 4,3.5 Z M8,20.5 H16 M12,16.5 V20.5 M5.5,7 H8.5 V10 H5.5 Z");
    public static readonly Geometry Bolt = Make("M13,2.5 L4.5,13.5 H11.5 L10.5,21.5 L19.5,10.5 H12.5 Z");
    public static readonly Geometry FileExtension = Make("M6.5,2.5 H14 L19,7.5 V20 A1.5,1.5 0 0 1 17.5,21.5 H6.5 A1.5,1.5 0 0 1 5,20 V4 A1.5,1.5 0 0 1 6.5,2.5 Z M14,2.5 V7.5 H19 M8.5,16.5 V16.6 M11,16.5 H15.5");
    public static readonly Geometry Megaphone = Make("M3.5,9.5 H7 L15.5,5 V19 L7,14.5 H3.5 Z M7,14.5 L8.5,20 H11 L10,15.7 M19,9 A3.5,3.5 0 0 1 19,15");
    public static readonly Geometry Folder = Make("M2.5,6.5 A1.5,1.5 0 0 1 4,5 H9 L11,7 H20 A1.5,1.5 0 0 1 21.5,8.5 V18 A1.5,1.5 0 0 1 20,19.5 H4 A1.5,1.5 0 0 1 2.5,18 Z");
    /// <summary>
    /// The arc is centred on (12,12) (17.66 − 12 = 5.66 ≈ 8·cos 45°) and runs the long way, leaving
    /// a 45° opening at the upper right.
    /// </summary>
    public static readonly Geometry Restart = Make("M20,12 A8,8 0 1 1 17.66,6.34 M20.5,3.5 V8 H16");
    public static readonly Geometry Broom = Make("M17.5,2.5 L12.5,11.5 M8,11 H16.5 L19,21 H5.5 Z M9.5,15 L8.8,21 M13,15 V21 M16.5,15 L17.2,21");
    /// <summary>
    /// Message and Report share the same closed outline and differ only in the marks inside it.
    /// </summary>
    public static readonly Geometry Message = Make("M4.5,4.5 H19.5 A2,2 0 0 1 21.5,6.5 V15 A2,2 0 0 1 19.5,17 H11 L6.5,20.5 V17 H4.5 A2,2 0 0 1 2.5,15 V6.5 A2,2 0 0 1 4.5,4.5 Z M8,10.8 V10.9 M12,10.8 V10.9 M16,10.8 V10.9");
    public static readonly Geometry Report = Make("M4.5,4.5 H19.5 A2,2 0 0 1 21.5,6.5 V15 A2,2 0 0 1 19.5,17 H11 L6.5,20.5 V17 H4.5 A2,2 0 0 1 2.5,15 V6.5 A2,2 0 0 1 4.5,4.5 Z M12,8 V11 M12,13.6 V13.7");
    public static readonly Geometry Copy = Make("M9.5,8.5 H18.5 A1.5,1.5 0 0 1 20,10 V19 A1.5,1.5 0 0 1 18.5,20.5 H9.5 A1.5,1.5 0 0 1 8,19 V10 A1.5,1.5 0 0 1 9.5,8.5 Z M16,8.5 V5 A1.5,1.5 0 0 0 14.5,3.5 H5.5 A1.5,1.5 0 0 0 4,5 V14 A1.5,1.5 0 0 0 5.5,15.5 H8");
    /// <summary>
    /// A closed figure: two radius-4.5 arcs meet at the top centre (12,8.5), and straight lines
    /// join them at the bottom point (12,20).
    /// </summary>
    public static readonly Geometry Heart = Make("M12,20 L4.2,11.56 A4.5,4.5 0 1 1 12,8.5 A4.5,4.5 0 1 1 19.8,11.56 Z");
    public static readonly Geometry External = Make("M13.5,3.5 H20.5 V10.5 M20.5,3.5 L11.5,12.5 M19,14 V19 A1.5,1.5 0 0 1 17.5,20.5 H5 A1.5,1.5 0 0 1 3.5,19 V6.5 A1.5,1.5 0 0 1 5,5 H10");
    public static readonly Geometry Undo = Make("M9,14 L4,9 L9,4 M4,9 H14.5 A5.5,5.5 0 0 1 14.5,20 H11");
    public static readonly Geometry Play = Make("M7,4.5 L19,12 L7,19.5 Z");
    public static readonly Geometry Stop = Make("M7,7 H17 V17 H7 Z");
    public static readonly Geometry ArrowRight = Make("M5,12 H19 M13,6 L19,12 L13,18");
    public static readonly Geometry ChevronRight = Make("M9.5,6 L15.5,12 L9.5,18");
    public static readonly Geometry ChevronLeft = Make("M14.5,6 L8.5,12 L14.5,18");
    public static readonly Geometry Check = Make("M5.5,12.5 L10,17 L18.5,7.5");
    /// <summary>
    /// Circle plus a line from (12,7.5) to the centre and on to (15,14).
    /// </summary>
    public static readonly Geometry Clock = Make(Circle + "M12,7.5 V12 L15,14");
    public static readonly Geometry Sound = Make("M4,9.5 H7.5 L12,5.5 V18.5 L7.5,14.5 H4 Z M15.5,9 A4,4 0 0 1 15.5,15 M18.5,6.5 A7.8,7.8 0 0 1 18.5,17.5");
    public static readonly Geometry Shield = Make("M12,2.5 L20,5.5 V11.5 C20,16.5 16.5,20 12,21.5 C7.5,20 4,16.5 4,11.5 V5.5 Z M8.5,12 L11,14.5 L15.5,9.5");
    public static readonly Geometry Info = Make(Circle + "M12,11 V16.5 M12,7.6 V7.7");
    public static readonly Geometry Warning = Make("M12,3.5 L22,20.5 H2 Z M12,9.5 V14 M12,17.2 V17.3");
    /// <summary>
    /// Each Status icon starts with Circle and adds one mark inside; ForStatus picks among them.
    /// </summary>
    public static readonly Geometry StatusNormal = Make(Circle + "M8,12.3 L10.8,15 L16,9.2");
    public static readonly Geometry StatusWarning = Make(Circle + "M12,7.5 V12.8 M12,16.3 V16.4");
    public static readonly Geometry StatusProblem = Make(Circle + "M9,9 L15,15 M15,9 L9,15");
    /// <summary>
    /// Two cubic curves and a line form the inner mark, with a 0.1-unit segment below it.
    /// </summary>
    public static readonly Geometry StatusUnchecked = Make(Circle + "M9.7,9.3 C9.9,7.9 11,7.2 12.2,7.2 C13.6,7.2 14.6,8.1 14.6,9.4 C14.6,11.2 12,11.4 12,13.4 M12,16.4 V16.5");
    /// <summary>
    /// Circle plus one horizontal line through its centre.
    /// </summary>
    public static readonly Geometry StatusNotApplicable = Make(Circle + "M8,12 H16");
}

/*
 * Builds the app icon once as a frozen 64×64 DrawingImage: a rounded tile filled with a teal
 * gradient, with a dark shape on top. The shape starts as path strokes widened into filled
 * outlines. Wider copies are then subtracted and narrower copies added, so each added stroke sits
 * in its own gap. The result is clipped to the tile.
 */
using System.Windows;
using System.Windows.Media;

namespace Checkup.App.Ui;

/// <summary>
/// Фирменная иконка Checkup: тёмная фигура из штрихов и кругов
/// на бирюзовой площадке со скруглёнными углами.
/// </summary>
public static class Brand
{
    public static DrawingImage Icon { get; } = CreateIcon();

    /// <summary>Обвести геометрию штриха до контура заданной толщины.</summary>
    private static Geometry Stroke(string data, double width,
        PenLineCap cap = PenLineCap.Round) =>
        Geometry.Parse(data).GetWidenedPathGeometry(
            new Pen(Brushes.Black, width) { StartLineCap = cap, EndLineCap = cap });

    private static Geometry Circle(double x, double y, double r) =>
        new EllipseGeometry(new Point(x, y), r, r);

    /// <summary>Повернутый на <paramref name="angle"/> градусов прямоугольник <paramref name="rect"/>.</summary>
    private static Geometry Rotated(Rect rect, double angle, double cx, double cy)
    {
        var box = new RectangleGeometry(rect);
        // Rotation is about (cx, cy), not the rectangle's corner; a positive angle turns clockwise
        // in WPF's y-down space.
        box.Transform = new RotateTransform(angle, cx, cy);
        return box;
    }

    private static Geometry Plus(Geometry a, params Geometry[] others) =>
        others.Aggregate(a, (acc, g) => Geometry.Combine(acc, g, GeometryCombineMode.Union, null));

    private static Geometry Minus(Geometry a, params Geometry[] others) =>
        others.Aggregate(a, (acc, g) => Geometry.Combine(acc, g, GeometryCombineMode.Exclude, null));

    private static DrawingImage CreateIcon()
    {
        // Tile side; placed at (1,1) it ends at 63, leaving one unit of margin inside the 64-unit
        // canvas.
        const double w = 62.0;

        var tile = new RectangleGeometry(new Rect(1, 1, w, w), 16, 16);

        // Flat caps and ends past the tile (-2, 66) let the later intersection cut these strokes
        // off square at the tile edge.
        Geometry shape = Stroke("M-2,24 H26 M40,40 V66", 6, PenLineCap.Flat);
        // A wider copy cut out here and the narrower copy added below leave a gap on each side:
        // (12.5 − 7.5) / 2 = 2.5 units, the same for all three pairs.
        shape = Minus(shape,
            Stroke("M14,14 l5,5", 12.5),
            Stroke("M18,18 l13,13", 9.5),
            Stroke("M36.5,36.5 l12.3,12.3", 16));
        shape = Plus(shape,
            Stroke("M14,14 l5,5", 7.5),
            Stroke("M18,18 l13,13", 4.5),
            Stroke("M36.5,36.5 l12.3,12.3", 11));
        // Same cut-then-add pattern: the stroke gap is (13.5 − 8.2) / 2 = 2.65 and each circle
        // ring is 12.8 − 9.6 = 3.2.
        shape = Minus(shape,
            Stroke("M18,46 L46,18", 13.5),
            Circle(46.5, 17.5, 12.8),
            Circle(17.5, 46.5, 12.8));
        shape = Plus(shape,
            Stroke("M18,46 L46,18", 8.2),
            Circle(46.5, 17.5, 9.6),
            Circle(17.5, 46.5, 9.6));
        // Each 14×7.8 bar starts at a circle centre, is centred on it vertically (13.6 + 3.9 =
        // 17.5), and is turned about that centre before being cut away.
        shape = Minus(shape,
            Rotated(new Rect(46.5, 13.6, 14, 7.8), -45, 46.5, 17.5),
            Rotated(new Rect(17.5, 42.6, 14, 7.8), 135, 17.5, 46.5));
        // Обрезать фигуру по площадке.
        shape = Geometry.Combine(shape, tile, GeometryCombineMode.Intersect, null);

        var teal = new LinearGradientBrush(Color.FromRgb(94, 236, 208),
                                           Color.FromRgb(69, 191, 240),
                                           new Point(0, 0), new Point(64, 64))
        { MappingMode = BrushMappingMode.Absolute };

        // Children draw in order, so the tile lies under the shape.
        var group = new DrawingGroup();
        group.Children.Add(new GeometryDrawing(Brushes.Transparent, null,
            new RectangleGeometry(new Rect(0, 0, 64, 64))));   // задаёт рисунку размер 64×64
        group.Children.Add(new GeometryDrawing(teal, null, tile));
        group.Children.Add(new GeometryDrawing(
            new SolidColorBrush(Color.FromRgb(15, 20, 20)), null, shape));

        var image = new DrawingImage(group);
        image.Freeze();
        return image;
    }
}

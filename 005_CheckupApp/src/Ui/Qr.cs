using System.Windows;
using System.Windows.Media;
using QRCoder;

namespace Checkup.App.Ui;

/// <summary>QR-код ссылки: векторная картинка, по квадрату на модуль.</summary>
public static class Qr
{
    /// <summary>Сторона модуля на экране, в точках: целое число держит края модулей чёткими.</summary>
    private const double ModuleSize = 4;

    /// <summary>Картинка кода (с белым полем вокруг) и её сторона на экране.</summary>
    public static (ImageSource Image, double Size) Make(string url)
    {
        using var generator = new QRCodeGenerator();
        using var data = generator.CreateQrCode(url, QRCodeGenerator.ECCLevel.M);
        var matrix = data.ModuleMatrix;
        int n = matrix.Count;

        var dark = new StreamGeometry();
        using (var context = dark.Open())
            for (int y = 0; y < n; y++)
                for (int x = 0; x < n; x++)
                    if (matrix[y][x])
                    {
                        context.BeginFigure(new Point(x, y), true, true);
                        context.PolyLineTo([new Point(x + 1, y), new Point(x + 1, y + 1), new Point(x, y + 1)], false, false);
                    }

        var group = new DrawingGroup();
        group.Children.Add(new GeometryDrawing(Brushes.White, null, new RectangleGeometry(new Rect(0, 0, n, n))));
        group.Children.Add(new GeometryDrawing(Brushes.Black, null, dark));
        var image = new DrawingImage(group);
        image.Freeze();
        return (image, n * ModuleSize);
    }
}

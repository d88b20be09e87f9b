using ReactiveUI;
using ReactiveUI.Fody.Helpers;

namespace Checkup.Core.Models.Graph
{
    /// <summary>
    /// A chart point whose Y can move; charts listening for property changes redraw it.
    /// </summary>
    public class ObservablePoint : ReactiveObject
    {
        public double X { get; }

        [Reactive] public double Y { get; set; }

        public ObservablePoint(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}

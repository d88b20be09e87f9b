/*
 * Pairs a display label with an enum value for binding; equality and hashing compare only Name,
 * ignoring Value.
 */
namespace Checkup.Core.Helper
{
    public class EnumItem<T>
    {
        public string Name { get; set; } = string.Empty;

        public T Value { get; set; }

        public override bool Equals(object obj) =>
            obj is EnumItem<T> eObj && Name == eObj.Name;

        public override int GetHashCode() => this.Name.GetHashCode();
    }
}

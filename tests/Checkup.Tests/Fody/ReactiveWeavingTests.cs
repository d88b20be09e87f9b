using Checkup.Core.Entities.Checkups;
using ReactiveUI;

namespace Checkup.Tests.Fody;

public class ReactiveWeavingTests
{
    [Fact]
    public void ReactivePropertyRaisesWhenAnyValueOnlyWhenItChanges()
    {
        var participant = new Participant();
        var names = new List<string>();
        var changed = new List<string>();
        participant.WhenAnyValue(p => p.Name).Subscribe(names.Add);
        participant.Changed.Subscribe(e => changed.Add(e.PropertyName));

        participant.Name = "Somchai";
        participant.Name = "Somchai";

        Assert.Equal(new[] { "", "Somchai" }, names);
        Assert.Equal(new[] { "Name" }, changed);
    }
}

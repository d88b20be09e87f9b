namespace Checkup.Tests;

public class SmokeTests
{
    [Fact]
    public void PluralPicksRussianForms() => Assert.Equal("дня", Checkup.Core.Plural.Pick(2, "день|дня|дней"));
}

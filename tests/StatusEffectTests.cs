/*
 * Adding a Linked effect of 3 to one of 2 sums durations to 5, stays unremovable, and shows
 * "5(1)".
 */
using Xunit;

public class StatusEffectTests
{
    [Fact]
    public void LinkedStacksDurationAndRestrictors()
    {
        var linked = new Linked_StatusEffect(2);
        Assert.True(linked.AddContent(new Linked_StatusEffect(3, 1)));
        Assert.Equal(5, linked.Duration);
        Assert.False(linked.CanBeRemoved);
        Assert.Equal("5(1)", linked.DisplayText);
    }
}

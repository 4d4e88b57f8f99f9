/*
 * Checks Controller's Persian shaping on a bare Controller. The assembly attribute runs all tests
 * one at a time, which the other classes' static state needs.
 */
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ShapingTests
{
    private static Controller NewController()
    {
        return new GameObject("Controller").AddComponent<Controller>();
    }

    [Fact]
    public void FaConvertLineShapesPersianLettersAndKeepsLatinWordsAndDigitsInReadingOrder()
    {
        // Latin and digits come first, then the Persian letters reversed, each in its joined form.
        Assert.Equal(" abc 123\u0645\uFE8E\uFEE0\uFEB3", NewController().faConvertLine("سلام abc 123"));
    }

    [Fact]
    public void ConvertCharPicksEachFormByItsNeighboursAndALetterThatNeverJoinsForwardEndsTheGroup()
    {
        Controller controller = NewController();
        Assert.Equal('\u0628', controller.convertChar(0, 0x0628, 0));
        Assert.Equal('\uFE90', controller.convertChar(0x0628, 0x0628, 0));
        Assert.Equal('\uFE91', controller.convertChar(0, 0x0628, 0x0628));
        Assert.Equal('\uFE92', controller.convertChar(0x0628, 0x0628, 0x0628));
        // Dal never joins forward: the letter after it stays isolated, and dal between letters
        // takes its final form.
        Assert.Equal('\u0628', controller.convertChar(0x062F, 0x0628, 0));
        Assert.Equal('\uFEAA', controller.convertChar(0x0628, 0x062F, 0x0628));
    }
}

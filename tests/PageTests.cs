/*
 * Drives the dloop page through the stub Host by command strings, as a user would, then checks the
 * element tree and what was printed. Each test gets a fresh App, started in the constructor, with
 * standard output captured in screen, so Do returns only what its own commands printed. Lines are
 * the Rectangles named 0 to 111, and their Fill color shows their mark. Answer recovers the dealt
 * puzzle's solution from loopdata.txt, so tests can mark lines right or wrong on purpose. Waits
 * let the stub dispatcher run the clock timer and any queued work.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Silverlight;
using Xunit;

public class PageTests
{
    readonly StringWriter screen = new();
    readonly dloop.Page page;
    static readonly int[] All = Enumerable.Range(0, 112).ToArray();

    public PageTests()
    {
        // Console.SetOut is process-wide, so everything the Host, MessageBox and HtmlWindow stubs
        // print lands in this writer.
        Console.SetOut(screen);
        Host.Start(new dloop.App());
        page = (dloop.Page)Application.Current.RootVisual;
    }

    // Runs the commands; returns what they printed.
    string Do(params string[] commands)
    {
        screen.GetStringBuilder().Clear();
        foreach (string command in commands)
            Host.Do(command);
        return screen.ToString();
    }

    /// <summary>
    /// A mark takes two clicks: first the line, which opens the selector popup, then one of the
    /// squares brect, grect or wrect.
    /// </summary>
    static string[] Mark(int line, string choice) => ["click " + line, "click " + choice];
    T Find<T>(string name) => (T)page.FindName(name);
    Rectangle Line(int k) => Find<Rectangle>(k.ToString());
    Color Fill(int k) => ((SolidColorBrush)Line(k).Fill).Color;
    string Clock => Find<TextBlock>("clock1").Text;

    // The answer of the puzzle of loopdata.txt whose numbers the clue boxes show.
    string Answer()
    {
        // The clue boxes are the unnamed TextBlocks placed directly on LayoutRoot, taken in child
        // order; an empty box stands for 5, the no-clue digit.
        var boxes = Find<Canvas>("LayoutRoot").Children.OfType<TextBlock>().Where(t => t.Name == "");
        string[] data = File.ReadAllLines("loopdata.txt");
        int at = Array.IndexOf(data, string.Concat(boxes.Select(t => t.Text == "" ? "5" : t.Text)));
        // When no clue line matches, IndexOf gives -1, and this fails because -1 % 2 is -1 in C#.
        Assert.True(at % 2 == 0);
        return data[at + 1];
    }

    [Fact]
    public void Start_OpensTheModePopupWithLinesCheckAndSolutionHidden()
    {
        Assert.Equal(49, Find<Canvas>("LayoutRoot").Children.OfType<TextBlock>().Count(t => t.Name == ""));
        Assert.All(All, k => Assert.Equal(Visibility.Collapsed, Line(k).Visibility));
        Assert.True(Find<Popup>("spuz").IsOpen);
        Assert.Equal("check1 is not shown\n", Do("click check1"));
    }

    [Theory]
    [InlineData("pracmode", Visibility.Visible)]
    [InlineData("timmode", Visibility.Collapsed)]
    public void Mode_DealsAPuzzleAndStartsTheClock(string mode, Visibility tools)
    {
        Do("click " + mode);
        Assert.False(Find<Popup>("spuz").IsOpen);
        Assert.All(All, k => Assert.Equal((Visibility.Visible, Colors.White), (Line(k).Visibility, Fill(k))));
        Answer();
        Assert.Equal("00:00", Clock);
        // One second of dispatcher time fires the clock timer, moving the clock from 00:00 to
        // 00:01.
        Do("wait 1000");
        Assert.Equal("00:01", Clock);
        Assert.All(new[] { "check1", "solution1", "pause1" }, n => Assert.Equal(tools, Find<Image>(n).Visibility));
    }

    [Fact]
    public void MarkALine_TheSelectorBesideItSetsLineNoLineAndClear()
    {
        Do("click pracmode", "click 60");
        var selector = Find<Popup>("linesel");
        Assert.True(selector.IsOpen);
        // The selector sits 16 above the line's Canvas.Top.
        Assert.Equal((double)Line(60).GetValue(Canvas.TopProperty) - 16, selector.VerticalOffset);
        foreach (var (choice, color) in new[] { ("brect", Colors.Black), ("grect", Colors.Gray), ("wrect", Colors.White) })
        {
            Do(Mark(60, choice));
            Assert.Equal((color, false), (Fill(60), selector.IsOpen));
        }
    }

    [Fact]
    public void Finish_OnlyWhenTheBlackLinesAreExactlyTheAnswer()
    {
        Do("click pracmode");
        string answer = Answer();
        var loop = All.Where(k => answer[k] == '1').ToList();
        int extra = answer.IndexOf('0');
        // Every loop line but the first is black, so the puzzle is not done yet; the short waits
        // let timers and queued work run before the output is read.
        Assert.DoesNotContain("Well", Do([.. loop.Skip(1).SelectMany(k => Mark(k, "brect")), "wait 30"]));
        Assert.DoesNotContain("Well", Do([.. Mark(loop[0], "brect"), .. Mark(extra, "brect"), "wait 30"]));
        // Only once the extra line is cleared do the black lines equal the answer exactly.
        Assert.Contains("Well Done Puzzle completed", Do([.. Mark(extra, "wrect"), "wait 30"]));
        string stopped = Clock;
        Do("wait 1100");
        Assert.Equal(stopped, Clock);
    }

    [Fact]
    public void Check_TurnsLinesMarkedAgainstTheAnswerRed()
    {
        Do("click pracmode");
        string answer = Answer();
        int on = answer.IndexOf('1'), off = answer.IndexOf('0'), on2 = answer.IndexOf('1', on + 1), off2 = answer.IndexOf('0', off + 1);
        // A loop line marked gray and an off-loop line marked black turn red, correct marks keep
        // their color, and an unmarked loop line stays white.
        Do([.. Mark(on, "grect"), .. Mark(off, "brect"), .. Mark(on2, "brect"), .. Mark(off2, "grect"), "click check1"]);
        Assert.Equal([Colors.Red, Colors.Red, Colors.Black, Colors.Gray, Colors.White], new[] { on, off, on2, off2, answer.IndexOf('1', on2 + 1) }.Select(Fill));
    }

    [Fact]
    public void Solution_ShowsTheAnswerBlackAndTheRestGray()
    {
        Do("click pracmode", "click solution1");
        string answer = Answer();
        Assert.All(All, k => Assert.Equal(answer[k] == '1' ? Colors.Black : Colors.Gray, Fill(k)));
    }

    [Fact]
    public void Undo_TakesBackOneChangeAClickPassingOverNoChange()
    {
        Do(["click pracmode", .. Mark(3, "brect"), .. Mark(5, "wrect"), .. Mark(3, "grect"), .. Mark(20, "brect"), "click undo1"]);
        Assert.Equal((Colors.Gray, Colors.White), (Fill(3), Fill(20)));
        Do("click undo1");
        Assert.Equal(Colors.Black, Fill(3));
        Do("click undo1", "click undo1");
        Assert.All(All, k => Assert.Equal(Colors.White, Fill(k)));
        Do([.. Enumerable.Repeat(Mark(0, "brect"), 299).SelectMany(s => s), .. Mark(1, "brect")]);
        Assert.Equal(Colors.Black, Fill(1));
        Do("click undo1");
        Assert.Equal((Colors.Black, Colors.White), (Fill(0), Fill(1)));
    }

    [Theory]
    [InlineData("pause1", "resume", "pbtn")]
    [InlineData("help1", "helppop", "hbtn")]
    public void PauseAndHelp_StopTheClockUntilClosed(string icon, string popup, string button)
    {
        // While the popup is open and the icon hidden, the clock holds at 00:00 through 1.1
        // seconds.
        Do("click pracmode", "click " + icon, "wait 1100");
        Assert.Equal((true, Visibility.Collapsed, "00:00"), (Find<Popup>(popup).IsOpen, Find<Image>(icon).Visibility, Clock));
        Do("click " + button, "wait 1000");
        Assert.Equal((false, Visibility.Visible, "00:01"), (Find<Popup>(popup).IsOpen, Find<Image>(icon).Visibility, Clock));
    }

    [Fact]
    public void New_AModeDealsAPuzzleAnewWithClockAndUndoHistory()
    {
        // The wait makes the clock nonzero and the marks fill the undo history, so the checks
        // after the new deal show that both were reset.
        Do(["click pracmode", .. Mark(3, "brect"), .. Mark(3, "grect"), "wait 1000", "click new1"]);
        Assert.True(Find<Popup>("spuz").IsOpen);
        Do("click timmode", "click undo1");
        Answer();
        Assert.Equal("00:00", Clock);
        Assert.All(All, k => Assert.Equal(Colors.White, Fill(k)));
    }

    [Fact]
    public void Hover_GrowsIconsSelectorAndSiteLinkAndGivesLinesTheHand()
    {
        FrameworkElement icon = Find<Image>("new1"), link = Find<Rectangle>("sitelink"), square = Find<Rectangle>("brect");
        Do("click pracmode", "move new1");
        Assert.Equal(60, icon.Height);
        Do("move sitelink");
        Assert.Equal((50, 83), (icon.Height, link.Width));
        Do("click 4", "move brect");
        Assert.Equal((80, 17), (link.Width, square.Height));
        Assert.Same(Cursors.Arrow, Line(4).Cursor);
        Do("move wrect", "move 5");
        Assert.Equal(12, square.Width);
        Assert.Same(Cursors.Hand, Line(5).Cursor);
    }

    [Fact]
    public void ErrorReport_AFailingHandlerIsHandedToTheHostingPage()
    {
        // The exception passes through Application.Guard to the App's UnhandledException handler,
        // and the printed output is a JavaScript throw that carries the message.
        Find<Image>("new1").MouseLeftButtonDown += delegate { throw new InvalidOperationException("lost"); };
        Assert.Contains("throw new Error(\"Unhandled Error in Silverlight 2 Application lost", Do("click new1"));
    }
}

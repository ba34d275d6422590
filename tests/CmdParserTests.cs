using System.Linq;
using System.Text.RegularExpressions;
using Viewer;
using Xunit;

public class CmdParserTests
{
    [Fact]
    public void ValuesGoToTheDefaultKeyAndToTheSwitchBeforeThem()
    {
        var cmd = new CmdParser(new[] { "a.fpx", "b.fpx", "/p", "xyz", "/q", "1", "2" });
        Assert.Equal(new[] { "a.fpx", "b.fpx" }, cmd[CmdParser.DEFAULT_KEY]);
        Assert.Equal(new[] { "xyz" }, cmd["/p"]);
        Assert.Equal(new[] { "1", "2" }, cmd["/q"]);
    }

    [Fact]
    public void SwitchWithoutValuesIsKeptOnlyWhenLast()
    {
        var cmd = new CmdParser(new[] { "/x", "/p", "s", "/last" });
        Assert.False(cmd.HasCommand("/x"));
        Assert.Equal(new[] { "s" }, cmd["/p"]);
        Assert.Empty(cmd["/last"]);
    }

    [Fact]
    public void LookupIgnoresCaseAndAMissingSwitchGivesNull()
    {
        var cmd = new CmdParser(new[] { "/P", "v" });
        Assert.True(cmd.HasCommand("/p"));
        Assert.Equal(new[] { "v" }, cmd["/p"]);
        Assert.Null(cmd["/missing"]);
        Assert.Null(cmd[CmdParser.DEFAULT_KEY]);
    }

    [Fact]
    public void ToStringQuotesValuesWithSpacesAndParsesBack()
    {
        var cmd = new CmdParser();
        cmd["/p"] = new[] { "a b", "c" };
        cmd[CmdParser.DEFAULT_KEY] = new[] { "my report.fpx", "x.fpx" };
        string line = cmd.ToString();
        Assert.Equal("Viewer.exe \"my report.fpx\" x.fpx /p \"a b\" c", line);

        // Split as a shell would: a quoted part stays one argument; the first is the program.
        string[] args = Regex.Matches(line, "\"([^\"]*)\"|\\S+").Cast<Match>().Skip(1)
            .Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
        var parsed = new CmdParser(args);
        Assert.Equal(cmd[CmdParser.DEFAULT_KEY], parsed[CmdParser.DEFAULT_KEY]);
        Assert.Equal(cmd["/p"], parsed["/p"]);
    }
}

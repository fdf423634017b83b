/*
 * Tests cover services the view models rely on. DialogHelper sends messages through the MVVM Light
 * Messenger and returns a handler's answer, or a default when no handler answers. CustomMessenger
 * is Messenger.Default and delivers by token, keeping weakly held closures only while they are
 * alive. LogHelper writes log4net lines holding the message and the exception chain. The tests
 * also check the editable and readonly ranges of MoColumns.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using GalaSoft.MvvmLight.Messaging;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;
using log4net.Repository.Hierarchy;
using MediaManager.Model;
using MediaManager.ViewModel;
using Xunit;
using static MediaManager.ReorganizeCollectionMessage.DialogResult;

namespace MediaManager.Tests;

public class HostServicesTests : TestHost
{
    [Fact]
    public void DialogHelper_ReturnsHandlerAnswersElseDefaults()
    {
        var a = NewMediaFile("a.mp3");
        a.IsRuleCompliant = true;
        var b = NewMediaFile("b.mp3");
        var tv = NewMediaFile("c.mkv");
        tv.MediaType = MediaTypes.TVSeries;
        var sent = new List<ReorganizeCollectionMessage>();
        Messenger.Default.Register<DialogMessage>(this, MessengerTokens.DeviceConfig, m => m.DialogResult = true);
        // Handlers answer by setting fields on the message they receive. sent records every
        // message so the test can inspect what DialogHelper put into it.
        Messenger.Default.Register<ReorganizeCollectionMessage>(this, m => { sent.Add(m); m.Result = ByRule; m.RuleName = "rule"; });

        Assert.True(DialogHelper.ShowDeviceConfigDialog());
        Assert.Equal(ByRule, DialogHelper.ShowGlobalReorganizeDialog());
        // The global dialog sends no file list.
        Assert.Null(sent[0].Files);
        Assert.Equal(ByRule, DialogHelper.ShowCommandMenuReorganizeDialog(new[] { a, b }, out var rule));
        Assert.Equal("rule", rule);
        Assert.Equal(MediaTypes.Music, sent[1].MediaType);
        Assert.Equal(new[] { a, b }, sent[1].Files);
        // Only files that are not rule compliant are listed as NotCompliantFiles. MediaType is
        // Music when all files are music and All when the media types are mixed.
        Assert.Equal(new[] { b }, sent[1].NotCompliantFiles);
        DialogHelper.ShowCommandMenuReorganizeDialog(new[] { a, tv }, out _);
        Assert.Equal(MediaTypes.All, sent[2].MediaType);
        Assert.Equal(new[] { tv }, sent[2].NotCompliantFiles);
        Messenger.Default.Unregister(this);

        // With the handlers unregistered nobody answers, so the defaults apply: false, Cancel and
        // a null rule name, and no further message is recorded.
        Assert.False(DialogHelper.ShowDeviceConfigDialog());
        Assert.Equal(Cancel, DialogHelper.ShowGlobalReorganizeDialog());
        Assert.Equal(Cancel, DialogHelper.ShowCommandMenuReorganizeDialog(new[] { tv }, out rule));
        Assert.Null(rule);
        Assert.Equal(3, sent.Count);
    }

    /// <summary>
    /// The closure is built in a separate method so that no local in the test keeps it reachable.
    /// With keepTargetAlive false the messenger holds it only weakly.
    /// </summary>
    void RegisterClosure(object token, List<string> got, string name, bool keepTargetAlive)
    {
        Messenger.Default.Register<DialogMessage>(this, token, false, m => got.Add(name), keepTargetAlive);
    }

    [Fact]
    public void CustomMessenger_IsDefaultAndDeliversByToken()
    {
        var messenger = Assert.IsType<CustomMessenger>(Messenger.Default);
        var token = new object();
        var got = new List<string>();
        messenger.Register<DialogMessage>(this, token, m => got.Add("plain"));
        // Only the kept-alive closure survives the collection.
        RegisterClosure(token, got, "kept", true);
        RegisterClosure(token, got, "weak", false);
        // Collecting here lets the weakly held closure be freed before any message is sent.
        GC.Collect();
        GC.WaitForPendingFinalizers();

        messenger.Send(new DialogMessage(), token);
        // A different token and no token both reach none of the handlers.
        messenger.Send(new DialogMessage(), new object());
        messenger.Send(new DialogMessage());
        Assert.Equal(new[] { "plain", "kept" }, got);
        Messenger.Default.Unregister(this);
        // Unregister(this) removes every handler registered for this recipient, including the
        // kept-alive one.
        messenger.Send(new DialogMessage(), token);
        Assert.Equal(2, got.Count);
    }

    /// <summary>
    /// Throws an outer exception wrapping an inner one, so both stack traces name this method.
    /// </summary>
    static void Throw()
    {
        try
        {
            throw new IOException("inner");
        }
        catch (IOException e)
        {
            throw new InvalidOperationException("outer", e);
        }
    }

    [Fact]
    public void LogHelper_LinesHoldMessageAndExceptionChain()
    {
        var appender = new MemoryAppender();
        var repository = LogManager.GetRepository(typeof(LogHelper).Assembly);
        // The memory appender captures events from the repository of LogHelper's assembly. It is
        // removed again after logging, and only messages starting with lh are checked.
        BasicConfigurator.Configure(repository, appender);
        Exception thrown = null;
        try { Throw(); } catch (Exception e) { thrown = e; }
        LogHelper.Error("lh error", thrown);
        LogHelper.Warn("lh warn", new Exception("x"));
        LogHelper.Info("lh info", new Exception("y", new ArgumentException("z")));
        ((Hierarchy)repository).Root.RemoveAppender(appender);

        var events = appender.GetEvents().Where(e => e.RenderedMessage.StartsWith("lh ")).ToArray();
        Assert.Equal(new[] { Level.Error, Level.Warn, Level.Info }, events.Select(e => e.Level));
        // Carriage returns are removed so the checks hold with either line ending. Each line has
        // the message, then the exception type and message, then those of each inner exception.
        var lines = events.Select(e => e.RenderedMessage.Replace("\r", "")).ToArray();
        Assert.Equal("lh warn\nSystem.Exception: x", lines[1]);
        Assert.Equal("lh info\nSystem.Exception: y\nSystem.ArgumentException: z", lines[2]);
        var error = lines[0].Split('\n');
        // For the thrown exception, stack trace lines follow the outer type and message. A frame
        // naming Throw comes next, the inner IOException appears later, and the last line names
        // Throw again.
        Assert.Equal(new[] { "lh error", "System.InvalidOperationException: outer" }, error.Take(2));
        Assert.Contains(nameof(Throw), error[2]);
        Assert.Contains("System.IO.IOException: inner", error.Skip(3));
        Assert.Contains(nameof(Throw), error.Last());
    }

    [Fact]
    public void MoColumns_EditableAreTheLinkedColumnsReadonlyFromReadonlyStart()
    {
        var editor = new MoEditableData(NewMediaFile("a.mp3"));
        foreach (var column in Enum.GetValues<MoColumns>())
        {
            // A column counts as editable exactly when the editor's indexer returns a property for
            // it, and ReadonlyStart is the only defined value that IsReadonly accepts. The value
            // just past it is therefore undefined, yet it is readonly and not editable.
            Assert.Equal(editor[column] != null, column.IsEditable());
            Assert.Equal(column == MoColumns.ReadonlyStart, column.IsReadonly());
        }
        Assert.True((MoColumns.ReadonlyStart + 1).IsReadonly());
        Assert.False((MoColumns.ReadonlyStart + 1).IsEditable());
    }
}

/*
 * Tests the static Config settings store, form-state persistence, resource lookup, the object
 * registry and the Api file copy. Config and Api hold process-wide state. Each test that changes
 * that state saves the old value first and puts it back in finally, so that later tests still see
 * the original folder or flag.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using FastReport.Utils;
using Xunit;

namespace App.Tests
{
  public class FrameworkTests
  {
    [Fact]
    public void SettingsAreSavedAndReadBack()
    {
      // The random name is only combined with the temp path here, so the folder does not exist
      // until Config.Save writes into it.
      string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
      string saved = Config.Folder;
      try
      {
        Config.Folder = folder;
        Config.Root.FindItem("Designer").FindItem("Code").SetProp("TabSize", "4");
        Config.Root.FindItem("#17829").FindItem("#17854").SetProp("#17471", "key");
        Config.Save();

        Config.Folder = folder;
        Assert.Equal("4", Config.Root.FindItem("Designer").FindItem("Code").GetProp("TabSize"));
        Assert.Equal("key", Config.Root.FindItem("#17829").FindItem("#17854").GetProp("#17471"));
        // A property that was never set reads back as an empty string, not null.
        Assert.Equal("", Config.Root.FindItem("Designer").FindItem("Code").GetProp("ShowLineNumbers"));
      }
      finally
      {
        Config.Folder = saved;
        // The existence check keeps the cleanup from throwing when Save created nothing.
        if (Directory.Exists(folder))
          Directory.Delete(folder, true);
      }
    }

    [Fact]
    public void AMaximizedFormIsRestoredToItsBoundsAndReportedMaximized()
    {
      string folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
      string saved = Config.Folder;
      try
      {
        Config.Folder = folder;
        using (Form form = new Form())
        {
          form.Name = "TestForm";
          form.Bounds = new Rectangle(40, 30, 300, 200);
          Config.SaveFormState(form);
          // SaveFormState files the bounds under Forms, in the item named after form.Name. Setting
          // Maximized on that item afterwards makes the second form, which has the same Name, read
          // both the saved bounds and the flag.
          Config.Root.FindItem("Forms").FindItem("TestForm").SetProp("Maximized", "1");
        }
        using (Form form = new Form())
        {
          form.Name = "TestForm";
          // With true passed, RestoreFormState reports the stored Maximized flag by returning
          // true. The form still gets the saved 40,30,300,200 bounds and keeps WindowState Normal.
          Assert.True(Config.RestoreFormState(form, true));
          Assert.Equal(new Rectangle(40, 30, 300, 200), form.Bounds);
          Assert.Equal(FormWindowState.Normal, form.WindowState);
        }
      }
      finally
      {
        Config.Folder = saved;
      }
    }

    [Fact]
    public void AMissingResourceKeyIsMarked()
    {
      Assert.Equal("Open", new MyRes("Toolbars,Standard").Get("Open"));
      // An empty key on MyRes returns the category string itself, the same as looking the category
      // up through Res.Get.
      Assert.Equal(Res.Get("Toolbars,Standard"), new MyRes("Toolbars,Standard").Get(""));
      // A key that is missing is returned with the "NOT LOCALIZED: " prefix, and StringExists
      // reports it as absent. TryGet returns text that is not a key unchanged.
      Assert.Equal("NOT LOCALIZED: #17991", Res.Get("#17991"));
      Assert.False(Res.StringExists("#17991"));
      Assert.Equal("Plain text", Res.TryGet("Plain text"));
    }

    private class TestObject
    {
    }

    [Fact]
    public void TheRegistryFindsWhatWasRegisteredOnce()
    {
      ObjectInfo info = RegisteredObjects.Add(typeof(TestObject), "Tests,Group", 5);
      // Registering the same type a second time must not add a second entry. The check below finds
      // exactly one match after the two calls.
      RegisteredObjects.Add(typeof(TestObject), "Tests,Group", 5);

      List<ObjectInfo> all = new List<ObjectInfo>();
      RegisteredObjects.Objects.EnumItems(all);
      Assert.Single(all.FindAll(i => i.Object == typeof(TestObject)));
      // The item is filed under a node named after the last segment of the "Tests,Group" category.
      Assert.Contains(all, i => i.Name == "Group" && i.Items.Contains(info));
      // FindObject matches by the instance's type. A type that was never registered, such as
      // Version, gives null.
      Assert.Same(info, RegisteredObjects.FindObject(new TestObject()));
      Assert.Equal("Objects,TestObject", info.Text);
      Assert.Null(RegisteredObjects.FindObject(new Version()));
    }

    [Fact]
    public void AFailedCopyWithNoUserKeepsTheError()
    {
      bool isWeb = TorlevikApi.Api.IsWeb;
      TorlevikApi.Api.IsWeb = true;
      try
      {
        string missing = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Assert.False(TorlevikApi.Api.FileCopy(missing, missing + ".copy"));
        // A failed copy of a file that does not exist returns false, and LastError keeps a message
        // that names the source file.
        Assert.Contains(Path.GetFileName(missing), TorlevikApi.Api.LastError);
      }
      finally
      {
        TorlevikApi.Api.IsWeb = isWeb;
      }
    }
  }
}

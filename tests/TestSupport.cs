using CommonAI.Zone;
using CommonAI.Zone.ZoneEditor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The sample data in stubs/data, and a way to answer the modal dialogs the code opens.</summary>
static class TestData
{
    public static readonly string Dir = Find();

    static string Find()
    {
        for (var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); d != null; d = d.Parent)
        {
            string p = Path.Combine(d.FullName, "stubs", "data");
            if (Directory.Exists(p)) return p;
        }
        throw new DirectoryNotFoundException("stubs/data");
    }

    public static EditorTemplates Templates()
    {
        var t = new EditorTemplates(Dir, TemplateManager.MessageCodec, false);
        t.LoadAllTemplates(false, false);
        return t;
    }

    /// <summary>A fresh copy of the data folder, inside a folder of its own (recordings go next to it).</summary>
    public static DirectoryInfo CopyData()
    {
        string root = Path.Combine(Path.GetTempPath(), "gep_" + Guid.NewGuid().ToString("N"));
        string dst = Path.Combine(root, "data");
        foreach (string f in Directory.GetFiles(Dir, "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dst, f.Substring(Dir.Length + 1));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        return new DirectoryInfo(dst);
    }

    public static object Invoke(object target, string method, params object[] args)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (m != null) return m.Invoke(target, args);
        }
        throw new MissingMethodException(method);
    }

    public static T Get<T>(object target, string field)
    {
        for (Type t = target.GetType(); t != null; t = t.BaseType)
        {
            FieldInfo f = t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            if (f != null) return (T)f.GetValue(target);
        }
        throw new MissingFieldException(field);
    }

    /// <summary>Pumps the message loop until the condition holds or the time is up.</summary>
    public static bool Pump(Func<bool> until, int ms = 5000)
    {
        DateTime end = DateTime.Now.AddMilliseconds(ms);
        while (DateTime.Now < end)
        {
            Application.DoEvents();
            if (until()) return true;
            Thread.Sleep(10);
        }
        return until();
    }
}

/// <summary>
/// Answers the modal dialogs that open while an action runs: message boxes are closed and their
/// "caption: text" kept in Shown; a text dialog gets Input (null cancels it).
/// </summary>
class Dialogs : IDisposable
{
    public readonly List<string> Shown = new List<string>();
    public string Input;
    readonly System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 30 };

    public Dialogs()
    {
        timer.Tick += (s, e) =>
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
            {
                if (!f.Modal) continue;
                FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.Instance | BindingFlags.NonPublic);
                if (text != null)
                {
                    Shown.Add(f.Text + ": " + text.GetValue(f));
                    f.Close();
                }
                else
                {
                    TextBox box = f.Controls.OfType<TextBox>().FirstOrDefault();
                    if (box == null) continue;
                    box.Text = Input ?? "";
                    f.DialogResult = Input == null ? DialogResult.Cancel : DialogResult.OK;
                }
            }
        };
        timer.Start();
    }

    public void Dispose() { timer.Dispose(); }
}

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;

// The stand-in finds its state through one environment variable, and the programs keep their
// settings per user: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// What the tests share: copies of the sample state and web folder, the web folder served over
/// HTTP, the programs' private members, and answers to the modal dialogs they open.
/// </summary>
static class Harness
{
    public static readonly string Root = FindRoot();

    static string FindRoot()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Directory.Build.props")))
            dir = Path.GetDirectoryName(dir);
        return dir;
    }

    public static string TempDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), "wictest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    /// <summary>A fresh copy of the sample state, which the stand-in then serves.</summary>
    public static string NewState()
    {
        string dir = TempDir();
        File.Copy(Path.Combine(Root, "stubs/sample/localhost_8080.xml"), Path.Combine(dir, "localhost_8080.xml"));
        Environment.SetEnvironmentVariable("TFS_STATE_DIR", dir);
        return Path.Combine(dir, "localhost_8080.xml");
    }

    /// <summary>A copy of the service's web folder; returns the path of its NetworkModels.xml.</summary>
    public static string NewWeb()
    {
        string dir = TempDir();
        foreach (string f in Directory.GetFiles(Path.Combine(Root, "web"), "*", SearchOption.AllDirectories))
        {
            string to = Path.Combine(dir, f.Substring(Path.Combine(Root, "web").Length + 1));
            Directory.CreateDirectory(Path.GetDirectoryName(to));
            File.Copy(f, to);
        }
        return Path.Combine(dir, "NetworkModels.xml");
    }

    static HttpListener s_Listener;
    static string s_Served;

    /// <summary>Serves a folder on 127.0.0.1 and returns its base URL.</summary>
    public static string Serve(string folder)
    {
        s_Served = folder;
        if (s_Listener != null)
            return s_Listener.Prefixes.First().TrimEnd('/');
        for (int port = 18090; ; port++)
        {
            HttpListener l = new HttpListener();
            l.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
            try { l.Start(); } catch (Exception) { continue; }
            s_Listener = l;
            new Thread(() =>
            {
                while (true)
                {
                    // One client's broken request must not stop the server for the tests after it.
                    try
                    {
                        HttpListenerContext ctx = l.GetContext();
                        string path = Path.Combine(s_Served, ctx.Request.Url.AbsolutePath.TrimStart('/'));
                        if (File.Exists(path))
                        {
                            byte[] b = File.ReadAllBytes(path);
                            ctx.Response.OutputStream.Write(b, 0, b.Length);
                        }
                        else
                            ctx.Response.StatusCode = 404;
                        ctx.Response.Close();
                    }
                    catch (Exception) { }
                }
            }) { IsBackground = true }.Start();
            return string.Format("http://127.0.0.1:{0}", port);
        }
    }

    const BindingFlags All = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;

    static MemberInfo Member(Type t, string name)
    {
        for (; t != null; t = t.BaseType)
        {
            MemberInfo m = (MemberInfo)t.GetField(name, All) ?? t.GetProperty(name, All);
            if (m != null) return m;
        }
        throw new MissingMemberException(name);
    }

    /// <summary>A field or property, private or not.</summary>
    public static T Get<T>(object o, string name)
    {
        MemberInfo m = Member(o as Type ?? o.GetType(), name);
        object target = o is Type ? null : o;
        return (T)(m is FieldInfo ? ((FieldInfo)m).GetValue(target) : ((PropertyInfo)m).GetValue(target));
    }

    public static void Set(object o, string name, object value)
    {
        MemberInfo m = Member(o as Type ?? o.GetType(), name);
        object target = o is Type ? null : o;
        if (m is FieldInfo) ((FieldInfo)m).SetValue(target, value);
        else ((PropertyInfo)m).SetValue(target, value);
    }

    /// <summary>Calls a method, private or not, by name and argument count.</summary>
    public static object Call(object o, string name, params object[] args)
    {
        Type t = o as Type ?? o.GetType();
        for (; t != null; t = t.BaseType)
        {
            MethodInfo m = t.GetMethods(All).FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
            if (m != null)
            {
                try { return m.Invoke(o is Type ? null : o, args); }
                catch (TargetInvocationException x) { throw x.InnerException; }
            }
        }
        throw new MissingMethodException(name);
    }

    /// <summary>A program's user settings (Properties.Settings.Default of its assembly).</summary>
    public static object Settings(Type inAssembly)
    {
        Type t = inAssembly.Assembly.GetTypes().First(x => x.Name == "Settings");
        return Get<object>(t, "Default");
    }

    /// <summary>
    /// Starts ZenmeZa on fresh copies of the sample state and web folder, with the web folder's
    /// URL saved and the given team project as the last one (null for none). prepare may change
    /// the copies first (state file, NetworkModels.xml). The answers go to the start's dialogs.
    /// </summary>
    public static ZenmeZa.MainForm StartZenmeZa(string project, Action<string, string> prepare = null, params Action<Form>[] answers)
    {
        string state = NewState();
        string model = NewWeb();
        if (prepare != null)
            prepare(state, model);
        object settings = Settings(typeof(ZenmeZa.MainForm));
        Set(settings, "XmlConfig", Serve(Path.GetDirectoryName(model)));
        Set(settings, "LastTeamProject", project ?? "");
        Set(settings, "MRU", null);
        Answer(answers);
        ZenmeZa.MainForm form = new ZenmeZa.MainForm();
        form.Show();
        Pump();
        return form;
    }

    /// <summary>The texts of the modal dialogs answered so far.</summary>
    public static readonly List<string> Dialogs = new List<string>();
    static readonly Queue<Action<Form>> s_Answers = new Queue<Action<Form>>();
    // A Windows Forms timer ticks on the thread that made it, and a test may run on any thread.
    [ThreadStatic] static System.Windows.Forms.Timer s_Timer;
    static readonly HashSet<Form> s_Seen = new HashSet<Form>();

    /// <summary>
    /// Queues the answers to the next modal dialogs, one each, in order. A dialog with no answer
    /// left is cancelled and recorded as "UNEXPECTED", so no test waits on a dialog.
    /// </summary>
    public static void Answer(params Action<Form>[] answers)
    {
        Dialogs.Clear();
        s_Answers.Clear();
        foreach (Action<Form> a in answers) s_Answers.Enqueue(a);
        if (s_Timer == null)
        {
            s_Timer = new System.Windows.Forms.Timer();
            s_Timer.Interval = 50;
            s_Timer.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                {
                    if (!f.Modal || !f.Visible || s_Seen.Contains(f)) continue;
                    s_Seen.Add(f);
                    string text = f.Text + ": " + string.Join(" | ", Texts(f));
                    if (s_Answers.Count == 0)
                    {
                        Dialogs.Add("UNEXPECTED " + text);
                        f.DialogResult = DialogResult.Cancel;
                        f.Close();
                        continue;
                    }
                    Dialogs.Add(text);
                    s_Answers.Dequeue()(f);
                }
            };
            s_Timer.Start();
        }
    }

    static IEnumerable<string> Texts(Control c)
    {
        // Mono draws a message box's text itself rather than in a label.
        FieldInfo msg = c.GetType().GetField("msgbox_text", All);
        if (msg != null) yield return (string)msg.GetValue(c);
        foreach (Control k in c.Controls)
        {
            if (k.Text != "") yield return k.Text;
            foreach (string s in Texts(k)) yield return s;
        }
    }

    /// <summary>An answer that clicks the dialog's button with that text (Yes, No, OK, Cancel...).</summary>
    public static Action<Form> Press(string button)
    {
        return f => Find<Button>(f, b => b.Text.Replace("&", "").Equals(button, StringComparison.OrdinalIgnoreCase)).PerformClick();
    }

    /// <summary>
    /// An answer that runs some steps on the dialog, then clicks a button. A dialog the steps
    /// could not finish is recorded as "FAILED" and cancelled, so the test fails instead of
    /// waiting on it.
    /// </summary>
    public static Action<Form> Do<T>(Action<T> steps, string button) where T : Form
    {
        return f =>
        {
            try { steps((T)f); Press(button)(f); }
            catch (Exception x) { Dialogs.Add("FAILED " + x.Message); }
            if (f.DialogResult == DialogResult.None)
            {
                f.DialogResult = DialogResult.Cancel;
                f.Close();
            }
        };
    }

    public static T Find<T>(Control c, Func<T, bool> match) where T : Control
    {
        foreach (Control k in c.Controls)
        {
            T t = k as T;
            if (t != null && match(t)) return t;
            T deeper = Find(k, match);
            if (deeper != null) return deeper;
        }
        return null;
    }

    /// <summary>Lets the message loop run, so timers and posted work happen.</summary>
    public static void Pump(int ms = 100)
    {
        DateTime end = DateTime.Now.AddMilliseconds(ms);
        while (DateTime.Now < end)
        {
            Application.DoEvents();
            Thread.Sleep(10);
        }
    }
}

using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using FB2LibDB;
using FB2LibDB.Encryption;

namespace NowhereLib.Tests;

/// <summary>
/// Runs the program's forms for a test: MainForm as Program.Main creates it, on a UI thread of its
/// own under the X display, with the config in the home folder that test.runsettings gives.
/// </summary>
public static class Ui
{
	public static string ConfigPath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "NowhereLib.config");

	/// <summary>
	/// Runs body on a new UI thread and passes on what it throws.
	/// </summary>
	public static void Run(Action body)
	{
		Exception error = null;
		var thread = new Thread(() =>
		{
			try
			{
				body();
			}
			catch (Exception e)
			{
				error = e;
			}
			finally
			{
				Dialogs.Reset();
				foreach (Form form in Application.OpenForms.Cast<Form>().ToList())
				{
					form.Dispose();
				}
			}
		});
		thread.SetApartmentState(ApartmentState.STA);
		thread.Start();
		thread.Join();
		if (error != null)
		{
			throw new Exception(error.Message, error);
		}
	}

	/// <summary>
	/// Writes a config whose default connection is props, with the admin's credentials saved, and
	/// starts the program on it.
	/// </summary>
	public static MainForm Start(params DBConnectionProperties[] connections)
	{
		var config = new Config();
		foreach (var props in connections)
		{
			props.SavedUsername = "admin";
			props.SavedPassword = Encryptor.GetHash("admin");
			config.dBConnections.Add(props);
		}
		config.DefaultConnectionName = connections.FirstOrDefault()?.Name;
		Directory.CreateDirectory(Path.GetDirectoryName(ConfigPath));
		config.Save(ConfigPath);
		return Show(new MainForm());
	}

	public static T Show<T>(T form) where T : Form
	{
		form.Show();
		Application.DoEvents();
		// Background work reports back to this thread, as to the program's main thread: Mono's
		// own WinForms context posts to the first thread that made one.
		SynchronizationContext.SetSynchronizationContext(new ThreadContext());
		return form;
	}

	public static T Get<T>(this object owner, string name)
	{
		return (T)owner.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
	}

	/// <summary>
	/// Calls a handler or method of the form, as a click or a key would.
	/// </summary>
	public static object Call(this object owner, string method, params object[] args)
	{
		try
		{
			var result = owner.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, args);
			Application.DoEvents();
			return result;
		}
		catch (TargetInvocationException e)
		{
			throw e.InnerException;
		}
	}

	public static void Fire(this object owner, string handler) => owner.Call(handler, owner, EventArgs.Empty);

	/// <summary>
	/// Sends a key to a grid's KeyDown handler while the modifier keys are held, as the handlers
	/// read them from Control.ModifierKeys.
	/// </summary>
	public static void Key(this MainForm form, string handler, Keys key)
	{
		using (Hold(key & Keys.Modifiers))
		{
			form.Call(handler, form, new KeyEventArgs(key));
		}
	}

	/// <summary>
	/// Holds modifier keys in the X11 driver's key state, which Control.ModifierKeys reads.
	/// </summary>
	public static IDisposable Hold(Keys modifiers)
	{
		var driver = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUI").GetField("driver", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		var keyboardField = driver.GetType().GetField("Keyboard", BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance);
		var keyboard = keyboardField.GetValue(keyboardField.IsStatic ? null : driver);
		var state = (byte[])keyboard.GetType().GetField("key_state_table", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(keyboard);
		var codes = new[] { (Keys.Shift, 0x10), (Keys.Control, 0x11), (Keys.Alt, 0x12) }.Where(k => modifiers.HasFlag(k.Item1)).Select(k => k.Item2).ToList();
		codes.ForEach(c => state[c] = 0x80);
		return new Release(() => codes.ForEach(c => state[c] = 0));
	}

	sealed class ThreadContext : SynchronizationContext
	{
		readonly Control control = new();

		public ThreadContext()
		{
			control.CreateControl();
		}

		public override void Post(SendOrPostCallback d, object state) => control.BeginInvoke(d, state);

		public override void Send(SendOrPostCallback d, object state) => control.Invoke(d, state);
	}

	sealed class Release(Action action) : IDisposable
	{
		public void Dispose() => action();
	}

	/// <summary>
	/// Selects the grid rows whose first cell is one of the ids.
	/// </summary>
	public static void Select(this DataGridView grid, params int[] ids)
	{
		grid.ClearSelection();
		foreach (DataGridViewRow row in grid.Rows)
		{
			if (ids.Contains((int)row.Cells[0].Value))
			{
				grid.CurrentCell ??= row.Cells[1];
				row.Selected = true;
			}
		}
		Application.DoEvents();
	}
}

/// <summary>
/// Answers the modal forms and message boxes a handler opens, in the order they appear.
/// </summary>
public static class Dialogs
{
	static readonly HashSet<Form> answered = new();
	static readonly List<System.Windows.Forms.Timer> timers = new();

	/// <summary>
	/// The texts of the message boxes answered so far.
	/// </summary>
	public static readonly List<string> Messages = new();

	/// <summary>
	/// Each call has a timer of its own, so an answer may open and answer a dialog of its own.
	/// </summary>
	public static void Answer(params Action<Form>[] next)
	{
		var answers = new Queue<Action<Form>>(next);
		var timer = new System.Windows.Forms.Timer { Interval = 50 };
		timer.Tick += (s, e) =>
		{
			var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal && f.Visible && !answered.Contains(f));
			if (form != null && answers.Count > 0)
			{
				answered.Add(form);
				// A form shown again (MainForm keeps its CombineAuthorForm) is answered again.
				form.VisibleChanged += (o, a) => answered.Remove(form);
				if (answers.Count == 1)
				{
					timer.Stop();
				}
				answers.Dequeue()(form);
			}
		};
		timers.Add(timer);
		timer.Start();
	}

	/// <summary>
	/// Answers a message box with a button, noting its text.
	/// </summary>
	public static Action<Form> Press(DialogResult result) => form =>
	{
		Messages.Add(form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance)?.GetValue(form) as string ?? form.Text);
		form.DialogResult = result;
	};

	/// <summary>
	/// Fills a form of type T, then closes it with the result.
	/// </summary>
	public static Action<Form> Fill<T>(Action<T> fill, DialogResult result = DialogResult.OK) where T : Form => form =>
	{
		fill((T)form);
		if (form.Visible)
		{
			form.DialogResult = result;
		}
	};

	public static void Reset()
	{
		timers.ForEach(t => t.Dispose());
		timers.Clear();
		answered.Clear();
		Messages.Clear();
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

/// <summary>
/// Plays the user's part on forms: finds their controls by name and answers the modal boxes
/// that a click opens.
/// </summary>
internal static class FormDriver
{
    public static T Find<T>(Control parent, string name) where T : Control
    {
        return (T)parent.Controls.Find(name, true).Single();
    }

    /// <summary>
    /// Runs click; each form it opens is handed to answer, or closed when answer is null.
    /// Returns each opened box's message (its caption where it has none).
    /// </summary>
    public static List<string> Answering(Action click, Action<Form> answer = null)
    {
        List<string> said = new List<string>();
        HashSet<Form> known = new HashSet<Form>(Application.OpenForms.Cast<Form>());
        using (Timer timer = new Timer { Interval = 50 })
        {
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms.Cast<Form>().Where(known.Add).ToList())
                {
                    FieldInfo message = form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                    said.Add(message == null ? form.Text : (string)message.GetValue(form));
                    (answer ?? (f => f.Close()))(form);
                }
            };
            timer.Start();
            click();
        }
        return said;
    }
}

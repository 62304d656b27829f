/*
 * Overrides a LinkLabel's link limit by writing its private _maxLinks instance field through
 * reflection.
 */
using System.Reflection;
using System.Windows.Forms;

namespace NowhereLib;

public static class LinkLabelExtensions
{
    public static void SetMaxLinks(this LinkLabel label, int maxLinks )
    {
        FieldInfo? maxLinksField = typeof(LinkLabel).GetField("_maxLinks", BindingFlags.NonPublic | BindingFlags.Instance);
        // If the private field is not found by that exact name, the method throws rather than
        // silently leaving the limit unchanged.
        if (maxLinksField == null)
        {
            throw new NotSupportedException("Не удалось найти поле _maxLinks. Версия WinForms может измениться.");
        }
        maxLinksField.SetValue(label, maxLinks);
    }

}

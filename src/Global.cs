#region

using System;
using System.Windows.Forms;

#endregion

namespace IPviaEmail
{
    /// <summary>
    /// Lingua dell'interfaccia e piccoli aiuti condivisi dalle finestre.
    /// </summary>
    public static class Global
    {
        public enum EnumLanguage
        {
            Italiano,
            English
        }

        public static EnumLanguage Lingua = EnumLanguage.Italiano;

        public static readonly string NewRow = Environment.NewLine;

        /// <summary>
        /// Mette b sulla stessa riga di a, subito dopo il bordo destro di a.
        /// </summary>
        public static void PosizionaLabelContigue(ref Label a, ref Label b)
        {
            b.Top = a.Top;
            b.Left = a.Right;
        }
    }
}

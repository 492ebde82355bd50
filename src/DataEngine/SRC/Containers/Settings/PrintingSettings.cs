/*
 * Persists a list of text lines through ObjectSaver; Restore and Save use the same fixed file
 * name.
 */
using Abacus.Common;
using System.Collections.Generic;

namespace DataEngine.SRC.Containers.Settings
{
    public class PrintingSettings
    {
        public const string PrintingSettingsFile = "PrintingSettings.gas";

        public List<string> lines;

        public static PrintingSettings Restore()
        {
            var os = new ObjectSaver() { DefaultFileName = "PrintingSettings.gas" };
            var res = os.Restore<PrintingSettings>();
            // If nothing is restored, a new instance is returned, so callers never get null,
            // though its lines list is then null.
            return res ?? new PrintingSettings();
        }

        public void Save()
        {
            var os = new ObjectSaver() { DefaultFileName = "PrintingSettings.gas" };
            os.Save(this);
        }
    }
}

/*
 * When the import file is in the program folder and the user agrees, tables are dropped and
 * recreated, the file is imported, and the top clearance is bookmarked. This must happen in that
 * order, since the clearance is read only after the import fills the tables.
 */
using System.IO;
using System.Threading.Tasks;
using System.Windows.Forms;
using DataEngine;

public sealed class ImportRunner
{
  private DbManager dbManager;
  private Abacus.Common.ILog log;
  private Control owner;
  private string importFilePath = Path.Combine(Application.StartupPath, StringLookup.Decode(-1592518527));

  // Methods
  public ImportRunner(Control c, Abacus.Common.ILog l, DbManager d)
  {
    this.owner = c;
    this.log = l;
    this.dbManager = d;
  }
  public async Task<LoginResult> RunImportAsync()
  {
    // No file gives None and declining gives Cancelled, both before any data is touched.
    if (!File.Exists(this.importFilePath))
      return LoginResult.None;
    if (MessageBox.Show(StringLookup.Decode(-1592518279), StringLookup.Decode(-1592515150), MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) != DialogResult.Yes)
      return LoginResult.Cancelled;
    await this.dbManager.DropAndCreateTables();
    new ImporterGUI(this.log, this.owner, this.dbManager).Import(true);
    var clearance = this.dbManager.GetTopClearance();
    this.dbManager.BookMarkClearance(clearance);
    return LoginResult.Success;
  }
}

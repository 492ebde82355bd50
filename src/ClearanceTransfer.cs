/*
 * Moves amounts between the current clearance held by the DbManager, the list view and text files.
 * ImportFile reads comma-separated lines and adds a list-view row for each line whose key fields
 * parse as numbers, setting its registered or expected amount. ExportFile writes one line per
 * counted machine in the layout chosen by the report type. When the save-copy flag is on, it then
 * writes a second file with every barcode of every listed row, and may mirror it to a further
 * path. Callers must set the report type and the save-copy flag through the accessor pairs before
 * calling either method, because both methods branch on them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BrightIdeasSoftware;
using DataEngine;
using OLVWrapper;
using SBProtocol;
using BarcodeContainer = DataEngine.BarcodeContainer;

/// <summary>
/// Holds one list view and one database manager for its whole life. The three file dialogs are
/// created once and reused by every call, so each call resets the dialog settings it depends on.
/// </summary>
public sealed class ClearanceTransfer
{
	/// <summary>
	/// Grown by ImportFile through AddObject and read by GetListedMachines. Every object in it must
	/// be a PokerMachineOLVContainer, or the Cast in GetListedMachines throws.
	/// </summary>
	private ObjectListView listView;

	private DbManager dbManager;

	private bool confirmImport;

	/// <summary>
	/// Compared with looked-up strings to choose the import dialog and parsing rule, the export
	/// target, the line layout and the barcode-copy layout. A value that matches none of them takes
	/// the default branches.
	/// </summary>
	private string reportType;

	/// <summary>
	/// Set to true only by a successful import of the report type that reads the registered column;
	/// callers can also set and read it through the accessors.
	/// </summary>
	private bool importDone;

	private bool saveCopy;

	/// <summary>
	/// Copied from the current clearance in the constructor and used for every date field of the
	/// export.
	/// </summary>
	public DateTime ClearanceDate;

	private OpenFileDialog openFileDialog = new OpenFileDialog();

	private FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();

	private SaveFileDialog saveFileDialog = new SaveFileDialog();

	/// <summary>
	/// Keeps this looked-up default when the constructor fails before it assigns the real serial.
	/// </summary>
	public string ClearanceSerial = StringLookup.db(-1592514798);

	public ClearanceTransfer(ObjectListView listView, DbManager dbManager)
	{
		// A failure while reading the current clearance is shown in a message box rather than
		// thrown. The object is still built, with the list view and manager set but the serial and
		// date left at their defaults.
		try
		{
			this.listView = listView;
			this.dbManager = dbManager;
			// Serial and date are captured once here, so an export run after the clearance changes
			// still writes these values.
			this.ClearanceSerial = this.dbManager.CurrentClearance.SerialNumber.ToString();
			this.ClearanceDate = this.dbManager.CurrentClearance.Date;
		}
		catch (Exception ex)
		{
			MessageBox.Show(StringLookup.db(-1592514710) + ex.Message, StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
	}

	/// <summary>
	/// Short, int, long, decimal, float, double and bool values count as numeric without parsing.
	/// Any other value counts as numeric when double.Parse accepts its text under the current
	/// culture. For example "12" passes, while "" and "abc" fail; null and DateTime fail before any
	/// parsing.
	/// </summary>
	public static bool IsNumeric(object a)
	{
		if (a == null || a is DateTime)
		{
			return false;
		}
		bool result;
		if (a is short || a is int || a is long || a is decimal || a is float || a is double || a is bool)
		{
			result = true;
		}
		else
		{
			// The parsed value is discarded; only whether Parse throws decides the result.
			try
			{
				if (a is string)
				{
					double.Parse(a as string);
				}
				else
				{
					double.Parse(a.ToString());
				}
				result = true;
			}
			catch
			{
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Returns a new list of the rows currently in the view, in view order, so later changes to the
	/// view do not alter a list already returned.
	/// </summary>
	private List<PokerMachineOLVContainer> GetListedMachines()
	{
		return this.listView.Objects.Cast<PokerMachineOLVContainer>().ToList<PokerMachineOLVContainer>();
	}

	private string GetDisplayedName()
	{
		return this.dbManager.CurrentClearance.DisplayedString();
	}

	/// <summary>
	/// Concatenates the clearance Id and its date, formatted with a looked-up pattern, with
	/// looked-up strings between and after them. It is the suggested name for the barcode copy when
	/// neither of the specific report types applies.
	/// </summary>
	public string BuildExportFileName()
	{
		return this.dbManager.CurrentClearance.Id.ToString() + StringLookup.db(-1592509670) + this.dbManager.CurrentClearance.Date.ToString(StringLookup.db(-1592514691)) + StringLookup.db(-1592514741);
	}

	public bool IsImportDone()
	{
		return this.importDone;
	}

	public void SetImportDone(bool a)
	{
		this.importDone = a;
	}

	public bool IsSaveCopy()
	{
		return this.saveCopy;
	}

	public void SetSaveCopy(bool a)
	{
		this.saveCopy = a;
	}

	public string GetReportType()
	{
		return this.reportType;
	}

	public void SetReportType(string a)
	{
		this.reportType = a;
	}

	/// <summary>
	/// Formats the amount with a looked-up pattern, drops the first character and removes every
	/// occurrence of a second looked-up string. That second string is the field separator most
	/// export layouts use, so the amount can never add an extra field.
	/// </summary>
	public string FormatAmount(int a)
	{
		return a.ToString(StringLookup.db(-1592509506)).Substring(1).Replace(StringLookup.db(-1592508899), string.Empty);
	}

	/// <summary>
	/// Lines are split on commas. For one report type, fields 0 and 11 must be numeric, and the new
	/// row gets Registered from field 11. For every other type, fields 1 and 2 are first joined;
	/// fields 0 and 1 must then be numeric, and the row gets Expected from field 1, plus Registered
	/// when a field 11 exists. Lines that fail the numeric test are skipped. A line too short for
	/// an indexed field throws, which stops the import there but keeps the rows already added.
	/// </summary>
	public void ImportFile()
	{
		StreamReader streamReader = null;
		double expectedTotal = 0d;
		int importedCount = 0;
		if (this.confirmImport && MessageBox.Show(StringLookup.db(-1592514727), StringLookup.db(-1592510105), MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation) != DialogResult.Yes)
		{
			return;
		}
		this.openFileDialog.CheckFileExists = true;
		this.openFileDialog.AddExtension = true;
		this.openFileDialog.CheckPathExists = true;
		// The same report-type test chooses the dialog texts here and the parsing rule for each
		// line below.
		if (this.reportType == StringLookup.db(-1592516290))
		{
			this.openFileDialog.DefaultExt = StringLookup.db(-1592514912);
			this.openFileDialog.Filter = StringLookup.db(-1592514890);
			this.openFileDialog.Title = StringLookup.db(-1592514944);
		}
		else
		{
			this.openFileDialog.DefaultExt = StringLookup.db(-1592514863);
			this.openFileDialog.Filter = StringLookup.db(-1592515033);
			this.openFileDialog.Title = StringLookup.db(-1592515023);
		}
		this.openFileDialog.ReadOnlyChecked = true;
		this.openFileDialog.ShowReadOnly = false;
		this.openFileDialog.ValidateNames = true;
		if (this.openFileDialog.ShowDialog() != DialogResult.OK || string.IsNullOrEmpty(this.openFileDialog.FileName))
		{
			return;
		}
		try
		{
			FileInfo fileInfo = new FileInfo(this.openFileDialog.FileName);
			streamReader = fileInfo.OpenText();
			string line = streamReader.ReadLine();
			while (line != null)
			{
				string[] fields = line.Split(new char[]
				{
					','
				});
				if (this.reportType == StringLookup.db(-1592516290))
				{
					// The non-short-circuit & evaluates both tests, so field 11 is always indexed.
					// A line with fewer than twelve fields therefore throws here.
					if (ClearanceTransfer.IsNumeric(fields[0]) & ClearanceTransfer.IsNumeric(fields[11]))
					{
						int machineNumber = Convert.ToInt32(fields[0]);
						// Each row wraps a new container tied to the current clearance Id. ID and
						// Registered are set after the row has been added to the view.
						PokerMachineOLVContainer pokerMachineOLVContainer = OnePokerMachineContainerEx.BuildOVL(new OnePokerMachineContainer
						{
							ClearanceId = this.dbManager.CurrentClearance.Id,
							PockerMachineNumber = machineNumber
						});
						this.listView.AddObject(pokerMachineOLVContainer);
						pokerMachineOLVContainer.ID = machineNumber;
						// The cast applies before the division, so field 11 is truncated to an int
						// and then divided as an integer by 100: for example "12345.6" becomes
						// 12345, then 123.
						pokerMachineOLVContainer.Registered = (int)Convert.ToDouble(fields[11]) / 100;
						importedCount++;
					}
				}
				else
				{
					if (fields.Length > 2)
					{
						// Appends the third field to the second before the numeric test, so an
						// amount split by a comma is read whole: "1" and "250" from "1,250" become
						// "1250".
						fields[1] += fields[2];
					}
					if (ClearanceTransfer.IsNumeric(fields[0]) & ClearanceTransfer.IsNumeric(fields[1]))
					{
						int machineNumber = Convert.ToInt32(fields[0]);
						PokerMachineOLVContainer pokerMachineOLVContainer = OnePokerMachineContainerEx.BuildOVL(new OnePokerMachineContainer
						{
							ClearanceId = this.dbManager.CurrentClearance.Id,
							PockerMachineNumber = machineNumber
						});
						this.listView.AddObject(pokerMachineOLVContainer);
						pokerMachineOLVContainer.ID = machineNumber;
						// Field 11 is read only when the line has at least twelve fields; shorter
						// lines leave Registered as the container built it.
						if (fields.Length > 11)
						{
							pokerMachineOLVContainer.Registered = (int)Convert.ToDouble(fields[11]) / 100;
						}
						// Expected is the joined field truncated toward zero: "1250.9" gives 1250.
						pokerMachineOLVContainer.Expected = (int)Convert.ToDouble(fields[1]);
						expectedTotal += pokerMachineOLVContainer.Expected;
					}
				}
				line = streamReader.ReadLine();
			}
			// Only this report type reports the number of rows added and marks the import as done.
			if (this.reportType == StringLookup.db(-1592516290))
			{
				MessageBox.Show(importedCount.ToString() + StringLookup.db(-1592515002), StringLookup.db(-1592515150), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				this.importDone = true;
			}
			else
			{
				MessageBox.Show(StringLookup.db(-1592515191) + expectedTotal.ToString(StringLookup.db(-1592509506)) + StringLookup.db(-1592515177), StringLookup.db(-1592515150), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
			}
		}
		catch (Exception ex)
		{
			// A read or parse error shows the file name with the full exception text. Rows added
			// before the failing line stay in the view.
			MessageBox.Show(StringLookup.db(-1592515104) + this.openFileDialog.FileName + StringLookup.db(-1592515106) + ex.ToString(), StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Hand);
		}
		finally
		{
			// Closes the reader on every path, including after an exception.
			if (streamReader != null)
			{
				streamReader.Close();
			}
		}
	}

	/// <summary>
	/// Confirms uncounted rows, opens the report file, writes an optional date line and heading,
	/// then writes one line per counted machine of the current clearance. With saveCopy on, it then
	/// asks for a second file and writes every barcode of every listed row to it. When a different
	/// mirror path can be derived from that name, it also writes them there.
	/// </summary>
	public void ExportFile()
	{
		string operatorName = this.dbManager.CurrentClearance.OperatorName;
		bool confirmed = false;
		foreach (PokerMachineOLVContainer current in this.GetListedMachines())
		{
			// The question is asked at most once. After the first Yes, confirmed skips every later
			// uncounted row, and a No returns before any file is opened.
			if (!current.Counted && !confirmed)
			{
				if (MessageBox.Show(StringLookup.db(-1592511652) + current.ID.ToString() + StringLookup.db(-1592511869), StringLookup.db(-1592508637), MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
				{
					return;
				}
				confirmed = true;
			}
		}
		TextWriter textWriter = null;
		string filePath = null;
		// One report type writes to a looked-up file name appended to a chosen folder; every other
		// type asks for a file through the save dialog.
		if (this.reportType == StringLookup.db(-1592516106))
		{
			this.folderBrowserDialog.Description = StringLookup.db(-1592515114) + this.reportType;
			if (this.folderBrowserDialog.ShowDialog() != DialogResult.OK || string.IsNullOrEmpty(this.folderBrowserDialog.SelectedPath))
			{
				return;
			}
			// The looked-up name is appended directly to the selected path, so any path separator
			// must be part of that string.
			filePath = this.folderBrowserDialog.SelectedPath + StringLookup.db(-1592515307);
			try
			{
				textWriter = File.CreateText(filePath);
			}
			catch (Exception ex)
			{
				MessageBox.Show(StringLookup.db(-1592515229) + filePath + StringLookup.db(-1592515106) + ex.Message, StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
		}
		else
		{
			this.saveFileDialog.Filter = StringLookup.db(-1592515258);
			this.saveFileDialog.OverwritePrompt = true;
			this.saveFileDialog.Title = StringLookup.db(-1592515397) + this.reportType + StringLookup.db(-1592515427);
			this.saveFileDialog.ValidateNames = true;
			this.saveFileDialog.FileName = string.Empty;
			// One report type suggests a fixed file name and starting folder; the others suggest
			// the clearance's displayed name.
			if (this.reportType == StringLookup.db(-1592516286))
			{
				this.saveFileDialog.FileName = StringLookup.db(-1592515437);
				this.saveFileDialog.InitialDirectory = StringLookup.db(-1592515338);
			}
			else
			{
				this.saveFileDialog.FileName = this.GetDisplayedName();
			}
			// Cancel ends the export before any file is created. OverwritePrompt means an existing
			// file is replaced only after the user agrees.
			if (this.saveFileDialog.ShowDialog() == DialogResult.Cancel)
			{
				return;
			}
			if (string.IsNullOrEmpty(this.saveFileDialog.FileName))
			{
				return;
			}
			filePath = this.saveFileDialog.FileName;
			try
			{
				textWriter = File.CreateText(filePath);
			}
			catch (Exception ex)
			{
				MessageBox.Show(StringLookup.db(-1592515229) + filePath + StringLookup.db(-1592508899) + ex.Message, StringLookup.db(-1592510105), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
		}
		// Three report types start the file with the clearance date on its own line.
		if (this.reportType == StringLookup.db(-1592516106) | this.reportType == StringLookup.db(-1592516331) | this.reportType == StringLookup.db(-1592516225))
		{
			textWriter.WriteLine(this.ClearanceDate.ToString(StringLookup.db(-1592515362)));
		}
		// The field separator: one looked-up string for the folder-export type and
		// another for every other type. That second string is the one FormatAmount strips from
		// amounts.
		string separator = null;
		if (this.reportType == StringLookup.db(-1592516106))
		{
			separator = StringLookup.db(-1592515542);
		}
		else
		{
			separator = StringLookup.db(-1592508899);
		}
		string line = null;
		// Only this report type writes a heading line before the machine lines.
		if (this.reportType == StringLookup.db(-1592516286))
		{
			line = StringLookup.db(-1592515550);
			line += StringLookup.db(-1592515483);
			textWriter.WriteLine(line);
		}
		// Iterates the clearance's stored machine containers rather than the view rows, and writes
		// only those that Counted accepts.
		foreach (OnePokerMachineContainer machine in this.dbManager.CurrentClearance.MachineConts)
		{
			if (OnePokerMachineContainerEx.Counted(machine))
			{
				List<BreakDownCont> list = OnePokerMachineContainerEx.BuildBreakDowns(machine);
				int sum = machine.Sum;
				string sumText = this.FormatAmount(sum);
				line = null;
				// fives to hundreds hold the note counts for 5, 10, 20, 50 and 100. A breakdown with any
				// other denomination is ignored, and a repeated denomination keeps only its last
				// count.
				int fives = 0;
				int tens = 0;
				int twenties = 0;
				int fifties = 0;
				int hundreds = 0;
				foreach (BreakDownCont breakDownCont in list)
				{
					int denomination = breakDownCont.Denomination;
					switch (denomination)
					{
					case 5:
						fives = breakDownCont.Count;
						break;
					case 10:
						tens = breakDownCont.Count;
						break;
					case 20:
						twenties = breakDownCont.Count;
						break;
					case 50:
						fifties = breakDownCont.Count;
						break;
					case 100:
						hundreds = breakDownCont.Count;
						break;
					}
				}
				string hundredsText = hundreds.ToString();
				string fivesText = fives.ToString();
				string tensText = tens.ToString();
				string twentiesText = twenties.ToString();
				string fiftiesText = fifties.ToString();
				string machineNumberText = machine.PockerMachineNumber.ToString();
				string name = machine.PokerMachineName;
				string type = this.reportType;
				// Each branch below is one report layout. sumText, the formatted Sum, appears twice
				// in several layouts, and unused slots get one looked-up filler string.
				if (type == StringLookup.db(-1592516129))
				{
					line = string.Concat(new string[]
					{
						machineNumberText,
						separator,
						this.ClearanceSerial,
						separator,
						this.ClearanceDate.ToString(StringLookup.db(-1592517708)),
						separator,
						sumText,
						separator,
						sumText,
						separator,
						fivesText,
						separator,
						tensText,
						separator,
						twentiesText,
						separator,
						fiftiesText,
						separator,
						hundredsText,
						separator,
						StringLookup.db(-1592513608),
						separator,
						StringLookup.db(-1592513608),
						separator,
						StringLookup.db(-1592513608),
						separator,
						StringLookup.db(-1592513608),
						separator,
						StringLookup.db(-1592513608),
						separator,
						operatorName,
						separator,
						DateTime.Now.ToString(StringLookup.db(-1592517755))
					});
				}
				else if (type == StringLookup.db(-1592516331))
				{
					// Machine number, formatted sum and total note count: for example, 3 fives and
					// 2 tens give 5 in the last field.
					line = machineNumberText + separator + sumText + separator + (fives + tens + twenties + fifties + hundreds).ToString();
				}
				else if (type == StringLookup.db(-1592516274))
				{
					line = string.Concat(new string[]
					{
						machineNumberText,
						separator,
						this.ClearanceSerial,
						separator,
						this.ClearanceDate.ToString(StringLookup.db(-1592517708)),
						separator,
						sumText,
						separator,
						sumText,
						separator,
						operatorName,
						separator,
						DateTime.Now.ToString(StringLookup.db(-1592517658)),
						separator,
						fivesText,
						separator,
						tensText,
						separator,
						twentiesText,
						separator,
						fiftiesText,
						separator,
						hundredsText,
						separator,
						StringLookup.db(-1592513608),
						separator,
						StringLookup.db(-1592513608),
						separator,
						StringLookup.db(-1592513608),
						separator,
						StringLookup.db(-1592513608),
						separator,
						StringLookup.db(-1592513608)
					});
				}
				else if (type == StringLookup.db(-1592516286))
				{
					// Starts with serial, date, machine number and name. Then come the counts from
					// 5 up to 100, the sum twice, the operator and the current time.
					line = this.ClearanceSerial + separator + this.ClearanceDate.ToString(StringLookup.db(-1592517708)) + separator + machineNumberText + separator + name + separator;
					line = string.Concat(new string[]
					{
						line,
						fivesText,
						separator,
						tensText,
						separator,
						twentiesText,
						separator,
						fiftiesText,
						separator,
						hundredsText,
						separator,
						sumText,
						separator,
						sumText,
						separator,
						operatorName,
						separator,
						DateTime.Now.ToString(StringLookup.db(-1592517658))
					});
				}
				else if (type == StringLookup.db(-1592516440))
				{
					line = string.Concat(new string[]
					{
						machineNumberText,
						separator,
						this.ClearanceSerial,
						separator,
						this.ClearanceDate.ToString(StringLookup.db(-1592517708)),
						separator,
						sumText,
						separator,
						sumText,
						separator,
						fivesText,
						separator,
						tensText,
						separator,
						twentiesText,
						separator,
						fiftiesText,
						separator,
						hundredsText,
						separator,
						StringLookup.db(-1592513608),
						separator,
						StringLookup.db(-1592513608),
						separator,
						StringLookup.db(-1592513608),
						separator,
						StringLookup.db(-1592513608),
						separator,
						StringLookup.db(-1592513608),
						separator,
						operatorName,
						separator,
						DateTime.Now.ToString(StringLookup.db(-1592517658))
					});
				}
				else if (type == StringLookup.db(-1592516372))
				{
					// After the machine number, two filler fields precede the five counts and ten
					// follow them. The line ends with a last filler and no trailing separator.
					line = StringLookup.db(-1592514798) + separator + StringLookup.db(-1592517685) + machineNumberText + separator;
					line = line + StringLookup.db(-1592513608) + separator;
					line = line + StringLookup.db(-1592513608) + separator;
					line = line + fivesText + separator + tensText + separator + twentiesText + separator + fiftiesText + separator + hundredsText + separator;
					for (int i = 0; i < 10; i++)
					{
						line = line + StringLookup.db(-1592513608) + separator;
					}
					line += StringLookup.db(-1592513608);
				}
				else if (type == StringLookup.db(-1592516470))
				{
					// Writes each denomination's value rather than its count, each after a
					// looked-up label: for example, 4 twenties give 80 in the twenty field.
					line = string.Concat(new string[]
					{
						this.ClearanceDate.ToString(StringLookup.db(-1592517708)),
						separator,
						this.ClearanceDate.ToString(StringLookup.db(-1592517666)),
						separator,
						machineNumberText,
						separator,
						StringLookup.db(-1592517675),
						separator,
						(fives * 5).ToString(),
						separator,
						StringLookup.db(-1592517843),
						separator,
						(tens * 10).ToString(),
						separator,
						StringLookup.db(-1592517854),
						separator,
						(twenties * 20).ToString(),
						separator,
						StringLookup.db(-1592517829),
						separator,
						(fifties * 50).ToString(),
						separator,
						StringLookup.db(-1592517840),
						separator,
						(hundreds * 100).ToString()
					});
				}
				else
				{
					// Any unmatched report type writes only the machine number and the formatted
					// sum.
					line = machineNumberText + separator + sumText;
				}
				textWriter.WriteLine(line);
			}
		}
		textWriter.Flush();
		textWriter.Close();
		MessageBox.Show(StringLookup.db(-1592517882) + filePath + StringLookup.db(-1592517867) + this.reportType + StringLookup.db(-1592517783), StringLookup.db(-1592517767), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
		// The copy reuses the save dialog, so its filter, title and suggested name are reset
		// before it is shown again.
		if (this.saveCopy)
		{
			this.saveFileDialog.Filter = StringLookup.db(-1592515258);
			this.saveFileDialog.OverwritePrompt = true;
			this.saveFileDialog.Title = StringLookup.db(-1592517814) + this.reportType + StringLookup.db(-1592515427);
			this.saveFileDialog.ValidateNames = true;
			this.saveFileDialog.FileName = string.Empty;
			if (this.reportType == StringLookup.db(-1592516286))
			{
				this.saveFileDialog.FileName = StringLookup.db(-1592517979);
				this.saveFileDialog.InitialDirectory = StringLookup.db(-1592515338);
			}
			else if (this.reportType == StringLookup.db(-1592516290))
			{
				// The suggested name ends with the same looked-up string that is replaced below to
				// form copyPath.
				this.saveFileDialog.FileName = StringLookup.db(-1592518008) + DateTime.Now.ToString(StringLookup.db(-1592517989)) + StringLookup.db(-1592517916);
			}
			else
			{
				this.saveFileDialog.FileName = this.BuildExportFileName();
			}
			if (this.saveFileDialog.ShowDialog() == DialogResult.Cancel)
			{
				return;
			}
			if (string.IsNullOrEmpty(this.saveFileDialog.FileName))
			{
				return;
			}
			filePath = this.saveFileDialog.FileName;
			StreamWriter copyWriter = null;
			// copyPath is the chosen name with one looked-up string replaced by another. If the
			// name does not contain that string, both paths are equal and no second file is
			// written.
			string copyPath = filePath.Replace(StringLookup.db(-1592517916), StringLookup.db(-1592517893));
			try
			{
				// textWriter is reused for the barcode file; the report file was closed above.
				textWriter = File.CreateText(filePath);
			}
			catch (Exception ex)
			{
				MessageBox.Show(StringLookup.db(-1592515229) + filePath + StringLookup.db(-1592508899) + ex.Message, StringLookup.db(-1592517938), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			try
			{
				if (copyPath != filePath)
				{
					copyWriter = new StreamWriter(copyPath);
				}
			}
			catch (Exception ex)
			{
				// A failure to open the second file ends the method before any barcode line is
				// written.
				MessageBox.Show(StringLookup.db(-1592515229) + copyPath + StringLookup.db(-1592508899) + ex.Message, StringLookup.db(-1592517938), MessageBoxButtons.OK, MessageBoxIcon.Hand);
				textWriter.Close();
				return;
			}
			// Barcode lines always use the second separator, even for the folder-export type.
			separator = StringLookup.db(-1592508899);
			// Every report type except these two starts both files with a heading line.
			if (!(this.reportType == StringLookup.db(-1592516290)) && !(this.reportType == StringLookup.db(-1592516372)))
			{
				line = StringLookup.db(-1592518105);
				textWriter.WriteLine(line);
				if (copyWriter != null)
				{
					copyWriter.WriteLine(line);
				}
			}
			try
			{
				// Counts every non-null barcode across all listed rows; only one report type
				// writes the total, in its trailer line.
				int barcodeCount = 0;
				Clearance clearance = this.dbManager.CurrentClearance;
				foreach (PokerMachineOLVContainer container in this.GetListedMachines())
				{
					if (container != null)
					{
						line = null;
						if (container.BarCodes != null)
						{
							foreach (BarcodeContainer barcode in container.BarCodes)
							{
								if (barcode != null)
								{
									barcodeCount++;
									if (this.reportType == StringLookup.db(-1592516290))
									{
										// The machine number is formatted with a looked-up pattern
										// and then joined to the barcode.
										line = ((GenericOLVWrapper<OnePokerMachineContainer>)container).PrimeObject.PockerMachineNumber.ToString(StringLookup.db(-1592518030)) + separator + barcode.BarCode;
									}
									else if (this.reportType == StringLookup.db(-1592516372))
									{
										string barCode = barcode.BarCode;
										if (barCode != null && barCode.IndexOf(StringLookup.db(-1592518074)) == -1)
										{
											// Pads to 18 characters with leading zeros, so "12345"
											// gains thirteen zeros. Longer values are left
											// unchanged by PadLeft.
											line = barCode.PadLeft(18, '0');
										}
										else
										{
											continue;
										}
									}
									else
									{
										// Other report types write serial, date, machine number,
										// row name and barcode.
										line = string.Concat(new string[]
										{
											clearance.SerialNumber.ToString(),
											separator,
											clearance.Date.ToString(StringLookup.db(-1592517708)),
											separator,
											((GenericOLVWrapper<OnePokerMachineContainer>)container).PrimeObject.PockerMachineNumber.ToString(),
											separator,
											container.Name,
											separator,
											barcode.BarCode
										});
									}
									// The same line goes to the second file when it is open, so
									// both files get identical content.
									textWriter.WriteLine(line);
									if (copyWriter != null)
									{
										copyWriter.WriteLine(line);
									}
								}
							}
						}
					}
				}
				if (this.reportType == StringLookup.db(-1592516290))
				{
					// Trailer line: a looked-up label and the barcode count, formatted with the
					// same pattern as the machine numbers.
					line = StringLookup.db(-1592518050) + separator + barcodeCount.ToString(StringLookup.db(-1592518030));
					textWriter.WriteLine(line);
					if (copyWriter != null)
					{
						copyWriter.WriteLine(line);
					}
				}
				textWriter.Flush();
				textWriter.Close();
				if (copyWriter != null)
				{
					copyWriter.Close();
				}
				MessageBox.Show(StringLookup.db(-1592517882) + filePath + StringLookup.db(-1592517867) + this.reportType + StringLookup.db(-1592517783), StringLookup.db(-1592518062), MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			}
			catch (Exception ex)
			{
				// An error while writing barcode lines is shown with its message only.
				MessageBox.Show(StringLookup.db(-1592518216) + ex.Message);
			}
		}
	}
}

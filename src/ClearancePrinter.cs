/*
 * Draws a clearance report one page at a time, one page per call of PrintPage, whose signature
 * fits a PrintDocument PrintPage handler. Each call raises pageNumber and uses it to skip the
 * machine rows already drawn on earlier pages, at 45 rows per page. HasMorePages is set either
 * when the rows run past a page or when too little room is left under the totals for the
 * breakdown. The printed flag turns true only once the breakdown and the closing labels are drawn.
 * pageNumber is never reset here, so each print run needs a new instance or pageNumber set back to
 * 0.
 */
using System;
using System.Drawing;
using System.Drawing.Printing;
using DataEngine;
using DataEngine.SRC.Containers.Settings;
using SBProtocol;

/// <summary>
/// Prints a clearance report: the counted and expected amount of every machine, the totals and the denomination breakdown
/// </summary>
public sealed class ClearancePrinter
{
	#region Constructors

	/// <summary>
	/// The display name, operator name and variants flag are read once here, so later changes to
	/// the clearance or settings do not reach the report.
	/// </summary>
	public ClearancePrinter(Clearance c, DataEngine.TesterSettings testerSettings)
	{
		clearance = c;
		settings = testerSettings;
		displayedName = clearance.DisplayedString();
		operatorName = clearance.OperatorName;
		useVariants = settings.UseVariants;
	}

	#endregion

	#region Imports
	#endregion

	private Clearance clearance;
	/// <summary>
	/// Number of the page being drawn. It is 0 before the first call and 1 while the first page is
	/// drawn.
	/// </summary>
	public int pageNumber;
	private string displayedName;
	private string operatorName;
	private string totalText;
	private bool useVariants;
	/// <summary>
	/// Set true only at the end of the page that draws the breakdown, so it stays false while pages
	/// are still pending.
	/// </summary>
	private bool printed;
	private DataEngine.TesterSettings settings;

	
	public bool IsPrinted()
	{
		return printed;
	}

	public void SetPrinted(bool value)
	{
		printed = value;
	}

	public void PrintPage(object sender, PrintPageEventArgs e)
	{
		int line;
		int difference;
		
		using Font regularFont = new Font(StringLookup.db(-1592509526), 10f);
		using Font boldFont = new Font(regularFont, FontStyle.Bold);
		using Font titleFont = new Font(StringLookup.db(-1592509526), 14f, FontStyle.Bold);

		using StringFormat rightAlign = new StringFormat();
		rightAlign.Alignment = StringAlignment.Far;

		Brush brush = Brushes.Black;
		// X positions in pixels. Columns drawn with rightAlign use their value as the right edge
		// of the text.
		int left = 40;
		int colIDX = 140;
		int colName = 180;
		int colActual = 500;
		int colExpected = 600;
		int colDiscrep = 700;
		int colCount = 350;
		int rowsPerPage = 45;
		string sumText = null;
		string expectedText = null;
		int rowIndex = 0;
		line = 0;
		// Raised before drawing, so the first call draws page 1 and skips no rows.
		pageNumber++;
		Graphics gr = e.Graphics;

		int total = 0;
		// The counted total comes back through the ref argument, and the breakdown array is kept
		// for the section at the end.
		BreakDownCont[] breakDown = clearance.BuildTotalBreakDown(out total);
		totalText = total.ToString(StringLookup.db(-1592509506));

		int top = 20;
		gr.DrawString(StringLookup.db(-1592509514) + displayedName + StringLookup.db(-1592509542) + operatorName, titleFont, brush, left, top);
		top += 30;
		gr.DrawString(StringLookup.db(-1592509463) + total.ToString(StringLookup.db(-1592509506)), titleFont, brush, left, top);
		gr.DrawString(StringLookup.db(-1592509445) + pageNumber.ToString(), regularFont, brush, 750f, top, rightAlign);
		top += 40;

		PrintingSettings printingSettings = PrintingSettings.Restore();
        // Nothing is drawn when lines is null. Blank or whitespace lines are skipped and take no
        // vertical space, and every other line moves down 25px.
        printingSettings.lines?.ForEach(delegate(string text)
        {
            if (string.IsNullOrWhiteSpace(text))
                return;
            gr.DrawString(text, boldFont, brush, left, top);
            top += 25;
        });

		gr.DrawString(StringLookup.db(-1592509492), boldFont, brush, colIDX, top, rightAlign);
		gr.DrawString(StringLookup.db(-1592509478), boldFont, brush, colName, top);
		gr.DrawString(StringLookup.db(-1592509655), boldFont, brush, colActual, top, rightAlign);
		if (useVariants)
		{
			gr.DrawString(StringLookup.db(-1592509638), boldFont, brush, colExpected, top - 15, rightAlign);
			gr.DrawString(StringLookup.db(-1592509655), boldFont, brush, colExpected, top, rightAlign);
			gr.DrawString(StringLookup.db(-1592509683), boldFont, brush, colDiscrep, top, rightAlign);
		}
		top += 30;
		foreach (OnePokerMachineContainer machine in clearance.MachineConts)
		{
			PokerMachineOLVContainer row = machine.BuildOVL();
			rowIndex++;
			if (rowIndex > (pageNumber - 1) * rowsPerPage)
			{
				line++;
				if (line > rowsPerPage)
				{
					e.HasMorePages = true;
					return;
				}

				// Each row sits 20px below the one before, at top + (line - 1) * 20.
				gr.DrawString(row.ID.ToString(), regularFont, brush, colIDX - 40, top + (line - 1) * 20, rightAlign);
				gr.DrawString(row.Name.ToString(), regularFont, brush, colName, top + (line - 1) * 20);

				sumText = row.Sum.ToString(StringLookup.db(-1592509506));
				gr.DrawString(sumText, regularFont, brush, colActual, top + (line - 1) * 20, rightAlign);

				if (useVariants)
				{
					expectedText = row.Expected.ToString(StringLookup.db(-1592509506));
					// Worked example: expected 100 and counted 120 give -20, which is drawn as the
					// prefix string followed by 20. A zero difference also takes the prefix
					// branch.
					difference = row.Expected - row.Sum;
					gr.DrawString(expectedText, regularFont, brush, colExpected, top + (line - 1) * 20, rightAlign);
					string differenceText = null;
					if (difference > 0)
						differenceText = difference.ToString(StringLookup.db(-1592509506));
					else
						differenceText = StringLookup.db(-1592509670) + Math.Abs(difference).ToString(StringLookup.db(-1592509506));
					gr.DrawString(differenceText, regularFont, brush, colDiscrep, top + (line - 1) * 20, rightAlign);
				}
			}
		}

		// Moves one slot past the last drawn row, so the rule is drawn at the top of that slot and
		// the totals 5px below it.
		line++;

		gr.DrawLine(Pens.Black, colActual - 80, top + (line - 1) * 20, colActual, top + (line - 1) * 20);
		gr.DrawString(totalText, boldFont, brush, colActual, top + 5 + (line - 1) * 20, rightAlign);

		int totalExpected = clearance.GetTotalExpected();
		// Same sign rule as the rows: zero or negative gets the prefix and the absolute value,
		// positive is drawn as is.
		difference = totalExpected - total;
		string totalDifference;
		if (difference <= 0)
			totalDifference = StringLookup.db(-1592509670) + Math.Abs(difference).ToString(StringLookup.db(-1592509506));
		else
			totalDifference = difference.ToString(StringLookup.db(-1592509506));
		if (useVariants)
		{
			clearance.BuildTotalBreakDown(out total);
			clearance.GetTotalExpected();
			gr.DrawLine(Pens.Black, colExpected - 80, top + (line - 1) * 20, colExpected, top + (line - 1) * 20);
			gr.DrawLine(Pens.Black, colDiscrep - 80, top + (line - 1) * 20, colDiscrep, top + (line - 1) * 20);
			gr.DrawString(totalExpected.ToString(StringLookup.db(-1592509506)), boldFont, brush, colExpected, top + 5 + (line - 1) * 20, rightAlign);
			gr.DrawString(totalDifference, boldFont, brush, colDiscrep, top + 5 + (line - 1) * 20, rightAlign);
		}

		if (line > 35)
		{
			e.HasMorePages = true;
			return;
		}
		// The breakdown starts one blank 20px row below the totals slot.
		int y = top + line * 20 + 20;
		gr.DrawString(StringLookup.db(-1592509678), titleFont, brush, left, y);
		y += 30;

		gr.DrawString(StringLookup.db(-1592509619), boldFont, brush, colIDX, y, rightAlign);
		gr.DrawString(StringLookup.db(-1592509608), boldFont, brush, colCount, y, rightAlign);
		gr.DrawString(StringLookup.db(-1592509780), boldFont, brush, colActual, y, rightAlign);
		y += 40;
		int breakDownLine = 0;
		// One row for each breakdown entry, in array order, 20px apart.
		foreach (BreakDownCont item in breakDown)
		{
			gr.DrawString(StringLookup.db(-1592509792) + item.Denomination.ToString(), regularFont, brush, colIDX, y + (breakDownLine - 1) * 20, rightAlign);
			gr.DrawString(item.Count.ToString(), regularFont, brush, colCount, y + (breakDownLine - 1) * 20, rightAlign);
			gr.DrawString(item.TotalValue.ToString(StringLookup.db(-1592509506)), regularFont, brush, colActual, y + (breakDownLine - 1) * 20, rightAlign);
			breakDownLine++;
		}
		// A 150px gap, then three bold labels 55px apart.
		y += 150;
		gr.DrawString(StringLookup.db(-1592509768), boldFont, brush, left, y);
		y += 55;
		gr.DrawString(StringLookup.db(-1592509918), boldFont, brush, left, y);
		y += 55;
		gr.DrawString(StringLookup.db(-1592509852), boldFont, brush, left, y);

		// Reached only on the last page, because every earlier page returns before this line.
		printed = true;
	}

}

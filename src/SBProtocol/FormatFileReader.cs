/*
 * Holds the 1-based column numbers, the first data row and the value multiplier that describe an
 * expected-values CSV layout. Callers set defaults and then call ReadLocal. ReadLocal loads an XML
 * file named after the layout from the application folder and overwrites every setting with the
 * file's values.
 */
using System;



using System.IO;
using System.Windows.Forms;
using System.Xml;




namespace SBProtocol
{
    /// <summary>
    /// читает и хранит настройки (номера стобцов и строку с которой начинаются интересующие данные) форматных файлов
    /// </summary>
    public class FormatFileReader
	{
		private int first_row;
		private int cash_column;
		private int total_tickets_column;

		private int machine_number_column;
		private int expected_ticket_column;
		
		
		/// <summary>
		/// Defaults to 1, so an unconfigured reader leaves values unscaled; every int setting
		/// defaults to 0.
		/// </summary>
		private double multiplicator = 1;

		

		public FormatFileReader()
		{
			

		}







        public double Multiplier
        {
            set
            {
                multiplicator = value;
            }
            get
            {
                return multiplicator; 
            }
        }


        public int MachineNumberColumn
        {
            set
            {
                machine_number_column = value;
            }
            get
            {
                return machine_number_column; 
            }
        }

        public int FirstRow
        {
            set
            {
                first_row = value;
            }
            get
            {
                return first_row;
            }
        }

        public int ExpectedCashColumn
        {
            set
            {
                cash_column = value;
            }
            get
            {
                return cash_column;
            }
        }

        public int TotalTicketsColumn
        {
            set
            {
                total_tickets_column = value;
            }
            get
            {
                return total_tickets_column;
            }
        }


        public int ExpectedTicketColumn
        {
            set
            {
                expected_ticket_column = value;
            }
            get
            {
                return expected_ticket_column;
            }
        }

        /// <summary>
        /// Looks for FileName plus the .format_file extension in the executable's folder. Any
        /// exception from Read is swallowed and reported as false, and settings assigned before the
        /// failing step keep their new values.
        /// </summary>
        public bool ReadLocal(string FileName)
        {

            string fn;

            try
            {
                fn = System.IO.Path.Combine(Application.StartupPath, FileName + @".format_file");
                Read(fn);
                return true;
            }
            catch(Exception)
            {

            }


            return false;
            

        }

        /// <summary>
        /// Returns the largest of the four column numbers, or 0 when none is positive; cash 2,
        /// tickets 5 and machine 1 give 5.
        /// </summary>
        public int MaxIndex
        {
            get
            {
                int result = 0;
                if (ExpectedCashColumn > result)
                {
                    result = ExpectedCashColumn;
                }

                if (ExpectedTicketColumn > result)
                {
                    result = ExpectedTicketColumn;
                }

                if (MachineNumberColumn > result)
                {
                    result = MachineNumberColumn;
                }

                if (TotalTicketsColumn > result)
                {
                    result = TotalTicketsColumn;
                }

                return result;
            }
        }

		public void Read(string FileName)
		{

			XmlDocument xd = new XmlDocument();

			xd.Load(FileName);

			// Each setting is then read from the FormatFile node by its property name through
			// XMLBase.TryRestore.
			XmlNode FormatNode = xd.SelectSingleNode("FormatFile");

            FirstRow = XMLBase.TryRestore<int>(FormatNode, "FirstRow");
            ExpectedCashColumn = XMLBase.TryRestore<int>(FormatNode, "ExpectedCashColumn");
            TotalTicketsColumn = XMLBase.TryRestore<int>(FormatNode, "TotalTicketsColumn");
            MachineNumberColumn = XMLBase.TryRestore<int>(FormatNode, "MachineNumberColumn");
            // The file's Multiplier replaces the caller's default as well, so a layout file
            // decides the scaling.
            Multiplier = XMLBase.TryRestore<double>(FormatNode, "Multiplier");
            ExpectedTicketColumn = XMLBase.TryRestore<int>(FormatNode, "ExpectedTicketColumn"); 



		}
	}
}

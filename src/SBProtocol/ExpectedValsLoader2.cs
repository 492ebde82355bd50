/*
 * Parses a quoted CSV file of expected values per machine into ExpectedValuesContainer entries,
 * filling cash, tickets or both as the two flags request. Defaults of machine column 1, cash
 * column 2 and multiplier 1/100 apply unless the named format file loads, which can also set the
 * first data row and the ticket column. Each record is handled in its own try block, where
 * failures are counted, collected and stored as an int.MaxValue cash marker. After six failures
 * the collected messages are shown together and reading stops.
 */
using CsvParser;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Task = System.Threading.Tasks.Task;


namespace SBProtocol
{
    /// <summary>
    /// утилитный класс, который читает файл содержащий ожидаемые значения по денежной наличности или по билетам для формирования итога. возвращает колекцию - ключом является номер а значением ожидаемые значения по двум вышеуказанным параметрам. использует форматные файлы
    /// </summary>
    public class ExpectedValsLoader2
    {

        public static Dictionary<int, ExpectedValuesContainer> LoadExpected(string FileName, string formatFile, bool UseExpectedCash, bool UseExpectedTickets = false)
        {

            FormatFileReader ffr = new FormatFileReader();
            ffr.MachineNumberColumn = 1;
            ffr.ExpectedCashColumn = 2;
            ffr.Multiplier = 1.0 / 100;

            bool from_local_file = ffr.ReadLocal(formatFile);

            string[] slices;

            int machine_no = 0;
            int bufferedLinesCount = 0;
            long cash_val = 0;
            int failedLines = 0;
            Dictionary<int, ExpectedValuesContainer> rt = new Dictionary<int, ExpectedValuesContainer>();

            List<Exception> exceptions = new List<Exception>();

            try
            {
                // An empty or null name returns an empty dictionary without any message.
                if (string.IsNullOrEmpty(FileName))
                {
                    return rt;
                }


                bool crash_flag = false;

                using (var fs = File.OpenRead(FileName))
                using (var reader = new CsvReader(fs, Encoding.UTF8, new CsvReader.Config() { WithQuotes = true }))
                {
                    while (reader.MoveNext())
                    {
                        try
                        {
                            // The flag is checked at the start of the next record, so the record
                            // that set it has already run through the rest of the loop body.
                            if (crash_flag)
                            {
                                break;
                            }

                            var record = reader.Current;
                            slices = record.ToArray();

                            // Counts every record, including skipped ones; with FirstRow 3,
                            // records 1 and 2 are skipped.
                            bufferedLinesCount++;


                            if ((from_local_file) && (bufferedLinesCount <= ffr.FirstRow - 1))
                            {
                                continue;
                            }

                            if ((slices.Length > 1) && (slices[1] == "Прайс"))
                            {
                                //первая строка которая идет в клиентском формате                                
                                continue;
                            }


                            int cash_idx = ffr.ExpectedCashColumn - 1;
                            int machine_idx = ffr.MachineNumberColumn - 1;
                            // Without a loaded format file ExpectedTicketColumn is 0, so this
                            // index is -1 and every row throws when tickets are requested.
                            int expected_tickets_idx = ffr.ExpectedTicketColumn - 1;


                            if (cash_idx >= slices.Length)
                            {
                                MessageBox.Show(string.Format("Не верный формат линии. Убедитесь, что файл согласован с файлом форматов (строка отсутствует или неверна) перезапустите приложение. Ошибка в строке {0}", formatFile), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                crash_flag = true;
                            }

                            if (machine_idx >= slices.Length)
                            {
                                MessageBox.Show(string.Format("Не верный формат линии. Убедитесь, что файл согласован с файлом форматов (строка отсутствует или неверна) перезапустите приложение. Ошибка в строке {0}", formatFile), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                crash_flag = true;
                            }


                            // Once six failures are collected, all their messages are shown in one
                            // box and reading stops after this record.
                            if (failedLines > 5)
                            {
                                StringBuilder sb = new StringBuilder();

                                exceptions.ForEach(x => { sb.Append(x.Message).Append("\n"); });
                                MessageBox.Show(string.Format("Ошибки при чтении: {0}", formatFile) + sb.ToString(), "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                crash_flag = true;
                            }




                            // An out-of-range machine column throws here, before machine_no is reset, so
                            // the catch files the error under the previous record's number.
                            string machine_cell = slices[machine_idx];


                            machine_no = 0;
                            try
                            {
                                machine_cell = machine_cell.Replace("\"", string.Empty);
                            }
                            catch (Exception)
                            {
                            }


                            {
                                long tmpVal;
                                // A row whose machine cell is not a number is skipped, and a value
                                // outside the int range makes Convert.ToInt32 throw into the catch.
                                if (long.TryParse(machine_cell, out tmpVal))
                                {
                                    machine_no = Convert.ToInt32(tmpVal);
                                }
                                else
                                {
                                    continue;
                                }
                            }

                            // When UseExpectedCash is false no cash is written, so entries created
                            // only from tickets keep cash as ExpectedValuesContainer initializes
                            // it.
                            if (UseExpectedCash)
                            {
                                // A column number below 1 is rejected.
                                if (cash_idx < 0)
                                {
                                    throw new Exception(string.Format("Неверный формат служебного файла ожидаемых начислений в строке {0}. Столбец ожидаемого количества наличности должен быть больше 0", formatFile));
                                }
                                int cash = 0;
                                string cash_cell = slices[cash_idx];
                                cash_cell = cash_cell.Replace("\"", string.Empty);

                                bool str_to_long_res = false;

                                // Amounts containing грн are parsed as currency in the current
                                // culture. They are rounded to a whole number by Convert.ToInt32
                                // before the multiplier is applied.
                                if (cash_cell.IndexOf("грн") != -1)
                                {
                                    decimal dc;
                                    str_to_long_res = decimal.TryParse(cash_cell, NumberStyles.Currency, CultureInfo.CurrentCulture, out dc);

                                    if (str_to_long_res)
                                    {
                                        cash_val = Convert.ToInt32(dc);
                                    }
                                }
                                else
                                {
                                    str_to_long_res = long.TryParse(cash_cell, out cash_val);
                                }



                                if (str_to_long_res)
                                {
                                    try
                                    {
                                        // The cast truncates: 12345 with multiplier 0.01 gives
                                        // 123.45 and stores 123.
                                        cash = (int)(cash_val * ffr.Multiplier);

                                    }
                                    catch (Exception)
                                    {
                                        cash = Int32.MaxValue;
                                    }


                                }
                                else
                                {
                                    // int.MaxValue marks a cash cell that could not be parsed.
                                    cash = Int32.MaxValue;
                                }


                                // A later record for the same machine overwrites the cash value.
                                if (!rt.ContainsKey(machine_no))
                                {
                                    rt.Add(machine_no, new ExpectedValuesContainer() { ExpectedCash = cash });
                                }
                                else
                                {
                                    rt[machine_no].ExpectedCash = cash;
                                }
                            }

                            if (UseExpectedTickets)
                            {
                                if (expected_tickets_idx < 0)
                                {
                                    throw new Exception(string.Format("Неверный формат служебного файла ожидаемых начислений в строке {0}. Столбец ожидаемого количества билетов должен быть больше 0", formatFile));
                                }

                                // Unlike the cash column, the ticket column is range-checked
                                // before indexing.
                                if (expected_tickets_idx >= slices.Count())
                                {
                                    throw new Exception(string.Format("Неверный формат служебного файла ожидаемых начислений в строке {0}. Столбца ожидаемых билетов не существует", formatFile));
                                }

                                int tickets;
                                // Ticket cells are parsed as they stand, without removing quotes;
                                // a failed parse leaves tickets unset and raises no error.
                                if (int.TryParse(slices[expected_tickets_idx], out tickets))
                                {
                                    //если существует то предыдущий результат добавлялся. 
                                    if (!rt.ContainsKey(machine_no))
                                    {
                                        rt.Add(machine_no, new ExpectedValuesContainer() { ExpectedTickets = tickets });
                                    }
                                    else
                                    {
                                        rt[machine_no].ExpectedTickets = tickets;
                                    }
                                }
                            }

                        }
                        catch (Exception ex)
                        {
                            failedLines++;
                            exceptions.Add(ex);

                            // The marker is added only for a new number, so an existing entry
                            // keeps its values after a failed record.
                            if (!rt.ContainsKey(machine_no))
                            {
                                rt.Add(machine_no, new ExpectedValuesContainer() { ExpectedCash = Int32.MaxValue });
                            }
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // The message is shown only when no record has failed yet; otherwise this error is
                // only counted.
                if (failedLines == 0)
                {
                    // A message containing this phrase gets extra advice to close the file in
                    // other programs.
                    if (ex.Message.IndexOf("Не удалось открыть файл") != -1)
                    {
                        MessageBox.Show(ex.Message + " Убедитесь, что файл не открыт в сторонних утилитах и перезапустите программу. ", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        MessageBox.Show(ex.Message, "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }

                failedLines++;
            }

            return rt;

        }

    }
}

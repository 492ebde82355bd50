/*
 * Reads a comma-separated file of expected cash per machine and returns a map from machine number
 * to scaled amount. Column numbers and the multiplier start as 1, 2 and 1/100. They are replaced
 * when the matching format file loads through FormatFileReader, which also supplies how many
 * leading lines to skip. Bad values are stored as int.MaxValue rather than dropped, and the first
 * row seen for a machine wins.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;


namespace SBProtocol
{
    /// <summary>
    /// утилитный класс, который читает файл содержащий ожидаемые значения по денежной наличности для формирования итога. возвращает колекцию - ключом является номер а значением ожидаемое значение
    /// </summary>
    public class ExpectedValsLoader
    {




        public static Dictionary<int, int> LoadExpected(string FileName, string formatFile)
        {
            FormatFileReader ffr = new FormatFileReader();
            ffr.MachineNumberColumn = 1;
            ffr.ExpectedCashColumn = 2;
            ffr.Multiplier = 1.0 / 100;

            // False here means the defaults above stay and no leading lines are skipped.
            bool from_local_file = ffr.ReadLocal(formatFile);

            StreamReader sr = null;
            string[] slices;

            int machine_no;
            string line;
            long cash_val;
            int failedLines = 0;
            Dictionary<int, int> rt = new Dictionary<int, int>();
            try
            {
                sr = new StreamReader(FileName);
                line = sr.ReadLine();
                int machine_idx;
                int cash_idx;
                machine_no = 0;
                machine_idx = 0;
                bool crash_flag = false;

                int iter_counter = 0;
                while (line != null)
                {
                    try
                    {
                        iter_counter++;

                        if ((from_local_file) && (iter_counter <= ffr.FirstRow - 1))
                        {
                            line = sr.ReadLine();
                            continue;
                        }


                        cash_idx = ffr.ExpectedCashColumn - 1;
                        machine_idx = ffr.MachineNumberColumn - 1;

                        // RemoveEmptyEntries drops empty fields, so an empty cell shifts later
                        // columns one place left.
                        slices = line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);



                        if (slices.Length < 2)
                        {
                            line = sr.ReadLine();
                            continue;
                        }
                        else if ((slices.Length > 0) && (slices[1] == "Прайс"))
                        {
                            //первая строка которая идет в клиентском формате
                            line = sr.ReadLine();
                            continue;
                        }


                        // A missing column only raises the flag. The indexing below then throws
                        // into the catch for this line, and the loop ends after it.
                        if (cash_idx >= slices.Length)
                        {
                            MessageBox.Show("Не верный формат линии. Убедитесь, что файл согласован с файлом форматов (строка отсутствует или неверна) перезапустите приложение. Ошибка в строке ", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            crash_flag = true;
                        }

                        if (machine_idx >= slices.Length)
                        {
                            MessageBox.Show("Не верный формат линии. Убедитесь, что файл согласован с файлом форматов (строка отсутствует или неверна) перезапустите приложение. Ошибка в строке ", "Ошибка", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            crash_flag = true;
                        }


                        // Once failedLines passes 10, the next line is
                        // still processed and then the loop stops.
                        if (failedLines > 10)
                        {
                            crash_flag = true;
                        }


                        machine_no = 0;

                        // long.Parse throws on a non-numeric machine number, and the catch then
                        // only counts the line, as machine_no is now 0.
                        machine_no = (int)(long.Parse(slices[machine_idx])) ;

                        int cash = 0;
                        bool str_to_long_res = long.TryParse(slices[cash_idx], out cash_val);

                        try
                        {
                            // The cast truncates: a cell of 12345 with multiplier 0.01 gives
                            // 123.45 and stores 123.
                            cash = (int)(cash_val * ffr.Multiplier);
                        }
                        catch (Exception)
                        {
                            cash = Int32.MaxValue;
                        }

                        if (!str_to_long_res)
                        {
                            cash = Int32.MaxValue;
                        }

                        // A repeated machine number keeps the value from its first line.
                        if (!rt.ContainsKey(machine_no))
                        {
                            rt.Add(machine_no, cash);
                        }

                        line = sr.ReadLine();

                    }
                    catch (Exception)
                    {
                        failedLines++;
                        if (machine_no != 0 && !rt.ContainsKey(machine_no))
                        {
                            rt.Add(machine_no, int.MaxValue);
                        }

                        line = sr.ReadLine();
                    }

                    if (crash_flag) break;

                }
            }
            catch (Exception)
            {
                // An error outside the per-line handler, such as failing to open the file, returns
                // null, so the caller can tell it from a file with no data.
                failedLines++;
                rt = null;

            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }

            return rt;

        }

    }
}

/*
 * Looks up a serial number in the "Net" worksheet of the workbook at the stored path, and returns
 * the matching ID and a meter-type code through ref parameters. SetPathFile has to be called
 * before GetIDbySerialNumber, because the lookup opens whatever path is stored at that moment.
 */
using System;
using ClosedXML.Excel;

namespace excelparse
{
    public static class ExcelParse
    {
        static string PatchFile = "";
        //максимальное количество строк таблицы с данными
        static int MaxRow = 4430;
        //первая строка таблицы с данными
        static int FirstRow = 5;
        /// <summary>
        /// Column numbers are 1-based, as ClosedXML addresses cells.
        /// </summary>
        static int IDColumn = 1;
        static int SerialNumbColumn = 2;
        static int TypeMeter = 3;

        public static void SetPathFile(string Patch)
        {
            PatchFile = Patch;
        }

        public static string GetPathFile()
        {
            return PatchFile;
        }

        /// <summary>
        /// Returns 0 if the sheet was read and 1 on any exception. After a successful read, name
        /// holds the matching ID, or "" if no row matched, in which case parity is left unchanged.
        /// </summary>
        public static uint GetIDbySerialNumber(ref string name, ref int parity)
        {
            try
            {
                var workbook = new XLWorkbook(PatchFile);
                var worksheet = workbook.Worksheet("Net");

                string serialNumb = name;

                name = "";
                // The scan stops at the first empty ID cell, so rows after a gap are never
                // checked. MaxRow itself is excluded.
                for (int i = FirstRow; i < MaxRow; i++)
                {
                    string CurrID = worksheet.Cell(i, IDColumn).Value.ToString();
                    if (CurrID == "")
                        break;

                    string currSerNumb = worksheet.Cell(i, SerialNumbColumn).Value.ToString();
                    if (currSerNumb == serialNumb)
                    {
                        name = worksheet.Cell(i, IDColumn).Value.ToString();
                        // A type of "208" gives parity 0, "303" gives 1, and any other value gives
                        // 2.
                        switch (worksheet.Cell(i, TypeMeter).Value.ToString())
                        {
                            case "208":
                                {
                                    parity = 0;
                                }
                                break;
                            case "303":
                                {
                                    parity = 1;
                                }
                                break;

                            default:
                                {
                                    parity = 2;
                                }
                                break;
                        }
                        break;
                    }

                }
            }
            catch (Exception)
            {
                return 1;
            }
            return 0;
        }

    }
}

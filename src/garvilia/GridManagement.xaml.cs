/*
 * Keeps a newest-first print job history in a data grid and labels the grid's columns from a
 * resource dictionary. The constructor and changeGridWording both turn the dictionary into eight
 * header strings with convertFromDic and pass them to dymanicChangeColumnName. addValueToGrid
 * builds a row from a list of strings and numbers it from the current top row when the number is
 * left out. It drops the oldest row once the limit is reached and inserts the new row at position
 * zero. clearToGrid empties the same rowInfo collection, which is the grid's DataContext.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace garvilia
{
    /// <summary>
    /// GridManagement.xaml 的互動邏輯
    /// </summary>
    public partial class GridManagement : UserControl
    {
        /// <summary>
        /// Shared logger obtained from LogInfo.GetInstance, used for progress and failure messages.
        /// </summary>
        LogInfo log = LogInfo.GetInstance();

        /// <summary>
        /// One grid row. The eight string properties are filled in addValueToGrid from valueArray
        /// positions 0 to 7, in this declaration order.
        /// </summary>
        public class newInformation
        {
            public string number { get; set; }
            public string realtime { get; set; }
            public string time { get; set; }
            public string user { get; set; }
            public string docName { get; set; }
            public string page { get; set; }
            public string size { get; set; }
            public string status { get; set; }
        }

        /// <summary>
        /// ObservableCollection raises change notifications on Clear, Insert and RemoveAt, so a
        /// grid bound to it can follow each change without being refreshed by hand.
        /// </summary>
        private ObservableCollection<newInformation> rowInfo = new ObservableCollection<newInformation>();

        public GridManagement(ResourceDictionary dict)
        {
            log.WriteLine("[GridManagement]Begin to initial GridViewHistory");
            // Header strings are read before InitializeComponent, but the columns they label only
            // exist after it, so they are applied at the end.
            ArrayList wordings = convertFromDic(dict);
            InitializeComponent();
            dataGrid1.DataContext = rowInfo;
            dymanicChangeColumnName(wordings);//set name for each Column in Data Grid
            log.WriteLine("[GridManagement]End initial GridViewHistory");
        }

        /// <summary>
        /// Assigns headers by position, so the order produced by convertFromDic must match the
        /// grid's column order. A count mismatch, such as eight strings against seven columns, is
        /// logged and every header is left as it was.
        /// </summary>
        private void dymanicChangeColumnName(ArrayList nameInfo)
        {
            int count = this.dataGrid1.Columns.Count;
            int key = nameInfo.Count;
            if (key != count)
            {
                log.WriteLine("[dymanicChangeColumnName]give value to Column header failed!");
                return;
            }
            for (int idx = 0 ; idx < count; idx++)
            {
                this.dataGrid1.Columns[idx].Header = (string)(nameInfo[idx]);
            }

        }

        /// <summary>
        /// A null dictionary is logged and ignored, keeping the current headers. Otherwise the
        /// headers are rebuilt the same way as in the constructor.
        /// </summary>
        public void changeGridWording(ResourceDictionary dict)
        {
            if (dict == null)
            {
                log.WriteLine("[changeGridWording]input value == null");
                return;
            }
            ArrayList nameInfo = convertFromDic(dict);
            dymanicChangeColumnName(nameInfo);
            log.WriteLine("[changeGridWording]End");
        }

        public void clearToGrid()
        {
            rowInfo.Clear();
        }

        /// <summary>
        /// Accepts either a full row whose size equals Global.gridColumnsCount, or a row one item
        /// short, in which case the number column is missing and is generated here.
        /// </summary>
        public void addValueToGrid(ArrayList GridValue)
        {
            if (GridValue == null)
            {
                log.WriteLine("[addValueToGrid]GridValue is null --!");
                return;
            }
            bool lackofNumberInput = false;
            string[] valueArray;
            Int64 number = 0;
            string strNo = "0";
            int p;

            int count = Global.gridColumnsCount;//get the count of column 
            int inputCount = GridValue.Count;
            
            log.WriteLine("[addValueToGrid]current Grid Columns' count = " + count);
            Console.WriteLine("[addValueToGrid]current Grid Columns' count = " + count);

            if (inputCount != count)
            {
                log.WriteLine("\n  addValue's count = " + inputCount + "\n");
                Console.WriteLine("\n  addValue's count = " + inputCount + "\n");
                // With eight columns, seven inputs take the generated-number path. Six or nine
                // inputs are rejected and nothing is added.
                if ((count - 1) == inputCount)
                {
                    lackofNumberInput = true;
                    log.WriteLine("add value elements is not same with grid column count! lack of number input, add it");
                    Console.WriteLine("add value elements is not same with grid column count! lack of number input, add it");
                }
                else
                {
                    log.WriteLine("add value elements is not same with grid column count! add failed!--");
                    Console.WriteLine("add value elements is not same with grid column count! add failed!--");
                    return;
                }
            }

            valueArray = new string[count];

            // The top row holds the newest entry, so its number is the latest one. On an empty
            // grid ElementAt throws, the error is logged, and strNo stays "0".
            try
            {
                strNo = rowInfo.ElementAt(0).number;
            }
            catch (Exception e)
            {
                log.WriteLine("[addValueToGrid]error to get row number value, error: " + e.Message);
            }
            // If the text is not numeric, the error is logged and number stays 0.
            try
            {
                number = Convert.ToInt64(strNo);
            }
            catch (Exception e)
            {
                log.WriteLine("[addValueToGrid]error to  format row number value, error: " + e.Message);
            }             
  
            if (lackofNumberInput == false)
            {
                for (p = 0; p < count; p++)
                {
                    valueArray[p] = (string)(GridValue[p]);
                    Console.WriteLine("[addValueToGrid][not lackofNumberInput case]ID = " + p + " valueArray  value = " + valueArray[p]);
                }
            }
            else
            {
                // Example: the top row is numbered "41", so the new row gets "42"; on an empty
                // grid it gets "1". The inputs shift right by one to fill positions 1 onward.
                valueArray[0] = (number + 1).ToString();
                log.WriteLine("[addValueToGrid][lackofNumberInput case]ID = 0" + " valueArray  value = " + valueArray[0]);
                Console.WriteLine("[addValueToGrid][lackofNumberInput case]ID = 0" + " valueArray  value = " + valueArray[0]);
                for (p = 1; p < count; p++)
                {
                    valueArray[p] = (string)(GridValue[p - 1]);
                    log.WriteLine("[addValueToGrid][lackofNumberInput case]ID = " + p + " valueArray  value = " + valueArray[p]);
                    Console.WriteLine("[addValueToGrid][lackofNumberInput case]ID = " + p + " valueArray  value = " + valueArray[p]);
                }
            }

            // The limit check uses the top row's number, not rowInfo.Count. With a limit of 100
            // and a top row numbered 100, the row at position 99 is removed before the insert. If
            // fewer rows exist, RemoveAt throws, which is only logged, and the new row is still
            // added.
            if (number >= Global.printJobHistoryShowMaxNumber)
            {
                try
                {
                    rowInfo.RemoveAt(Global.printJobHistoryShowMaxNumber - 1);
                }
                catch(Exception e)
                {
                    log.WriteLine("[addValueToGrid]remove rowInfo error: "+ e.Message);
                }
            }
            // Inserting at position zero keeps the list newest-first, which the top-row number
            // lookup above relies on.
            rowInfo.Insert(0, new newInformation() { 
                number=valueArray[0],
                realtime=valueArray[1],
                time=valueArray[2],
                user=valueArray[3],
                docName=valueArray[4],
                page=valueArray[5],
                size=valueArray[6],
                status=valueArray[7]});
          
        }

        /// <summary>
        /// Builds the header list in the grid's column order from fixed resource keys, casting each
        /// value to string.
        /// </summary>
        public ArrayList convertFromDic(ResourceDictionary dictInfo)
        {
            ArrayList arrayListInfo = new ArrayList();
            arrayListInfo.Add((string)dictInfo["number"]);      //1
            arrayListInfo.Add((string)dictInfo["printTime"]);   //2
            arrayListInfo.Add((string)dictInfo["receiveTime"]); //3
            arrayListInfo.Add((string)dictInfo["printUser"]);   //4
            arrayListInfo.Add((string)dictInfo["printDocName"]);//5
            arrayListInfo.Add((string)dictInfo["page"]);        //6
            arrayListInfo.Add((string)dictInfo["size"]);        //7
            arrayListInfo.Add((string)dictInfo["printstatus"]); //8
            return arrayListInfo;
        }

    }
}

/*
 * Builds a report's PDF page and CSV exports from a fixed grid of displays stored in a flat,
 * row-major array. The stream-based GetPageLayoutAsync wraps the stream in a MetricCalculator and
 * passes that one instance to the calculator-based overload, which asks each non-null display for
 * its PDF content and places it in a GridModel cell. A header grid is shared by two nested CSV
 * grids: one pairs it with the calculator's per-channel grid, the other with
 * GetDisplayedValuesGrid. GetDisplayedValuesGrid groups the displays' data grids by row count and
 * packs the shorter ones into height-limited blocks placed side by side.
 */
using Evrelix.FileUtility.File_Writers.Pdf.Model;
using FileUtility.File_Writers.Csv.Csv_Grid;
using Plot_and_Store.Model.Analytics;
using Plot_and_Store.Service.Analytics;
using Plot_and_Store.ViewModel.Analytics.Reports;
using System.Collections.ObjectModel;
using Action = System.Action;
using Plot_and_Store.Properties;
using Plot_and_Store.Utility.Analytics;

namespace Plot_and_Store.ViewModel.Analytics.Display
{
    public class ReportLayoutGridViewModel
    {
        /// <summary>
        /// ReportLayoutGridViewModel stores a row-major ordered (as if each column in a row was accessed before the next row) list of visualizations (stored as ReportDisplay objects)
        /// </summary>
        /// <param name="numColumns"></param>
        /// <param name="numRows"></param>
        public ReportLayoutGridViewModel(string reportName, int numColumns, int numRows, IEnumerable<ReportInputChannelModel> channels, IReportDisplay[] displays, ReportInputConfiguration inputConfig)
        {
            ReportName = reportName;
            NumColumns = numColumns;
            NumRows = numRows;
            // The channel sequence is enumerated once here into a new collection, while the
            // displays array is stored by reference, so later writes to that array show up in this
            // grid.
            Channels = new(channels);
            Displays = displays;
            InputConfiguration = inputConfig;
        }

        public string ReportName { get; }

        public int NumColumns { get; }
        public int NumRows { get; }
        public ObservableCollection<ReportInputChannelModel> Channels {  get; }
        public IReportDisplay[] Displays { get; }
        public ReportInputConfiguration InputConfiguration { get; }


        /// <summary>
        /// Get the value in a 1d array that represents a 2d array
        /// </summary>
        /// <param name="rowIndex">The row-index of the value (from 0 to <see cref="NumRows"/> - 1)</param>
        /// <param name="columnIndex">The column-index of the value (from 0 to <see cref="NumColumns"/> - 1)</param>
        /// <returns>The index of the value if the 1d array</returns>
        public int GetIndex(int rowIndex, int columnIndex) => GetIndex(rowIndex, columnIndex, NumColumns);

        /// <summary>
        /// Get the value in a 1d array that represents a 2d array
        /// </summary>
        /// <param name="rowIndex">The row-index of the value</param>
        /// <param name="columnIndex">The column-index of the value (from 0 to <paramref name="numColumns"/> - 1)</param>
        /// <param name="numColumns">The number of columns in this 2d array</param>
        /// <returns>The index of the value if the 1d array</returns>
        public static int GetIndex(int rowIndex, int columnIndex, int numColumns)
        {
            // With 3 columns, row 2 and column 1 map to 2 * 3 + 1 = 7; neither index is
            // range-checked.
            return rowIndex * numColumns + columnIndex;
        }

        public (int Row, int Column) Get2dIndex(int flatIndex)
        {
            // Inverse of GetIndex: with 3 columns, flat index 7 gives (7 / 3, 7 % 3) = (2, 1); a
            // NumColumns of zero throws DivideByZeroException.
            return (flatIndex / NumColumns, flatIndex % NumColumns);
        }

        public async Task<(IReportLayout pdfLayout, CalculatedData data)> GetPageLayoutAsync(IAnalyticsDataStream dataStream, string trialName, string subjectName, int startRep)
        {
            MetricCalculator metricCalculator = new MetricCalculator(dataStream);

            IReportLayout? layout = await GetPageLayoutAsync(metricCalculator, trialName, subjectName, startRep);
            // Serialization is requested only after the layout has awaited every display, all of
            // which worked through this same calculator.
            CalculatedData serializiableMetrics = metricCalculator.ToSerializiableMetrics();

            return (layout, serializiableMetrics);
        }

        /// <summary>
        /// Get a new <see cref="GridModel"/> representing what's inside each <see cref="IReportDisplay"/>
        /// </summary>
        public async Task<IReportLayout> GetPageLayoutAsync(IMetricCalculator metricCalculator, string trialName, string subjectName, int startRep)
        {
            // Cells are addressed by the row and column that Get2dIndex derives from each
            // display's position in Displays.
            GridModel layoutGrid = new GridModel(NumRows, NumColumns);

            for (int i = 0; i < Displays.Length; i++)
            {
                (int rowIndex, int columnIndex) = Get2dIndex(i);

                IReportDisplay display = Displays[i];
                // A null entry leaves its cell unset; the spans let one display cover more than
                // one cell starting at its own position.
                if (display != null)
                    layoutGrid.Set(rowIndex, columnIndex, await display.GetPdfContentAsync(metricCalculator, startRep), display.RowSpan, display.ColumnSpan);
            }

            // Four header rows: the report name, the trial label and name, the subject label and
            // name, and a blank separator row.
            PopulatedGrid<string> headerGrid = new PopulatedGrid<string>(new List<IEnumerable<string>>
            {
                new List<string> { ReportName },
                new List<string> { Resources.TrialNameAnalyticsHeader + ":", trialName },
                new List<string> { Resources.Subject + ":", subjectName },
                new List<string> { "" }
            });

            // The same header grid instance is reused by both nested grids below.
            var toDisplay = new NestedGrid<string>(
                    new List<List<ICsvGrid<string>>>
                    {
                        new List<ICsvGrid<string>>
                        {
                            headerGrid
                        },
                        new List<ICsvGrid<string>>
                        {
                            metricCalculator.GetCsvGrid(Channels)
                        }
                    }, "");

            NestedGrid<string> csvGrid = new NestedGrid<string>(
                    new List<List<ICsvGrid<string>>>
                    {
                        new List<ICsvGrid<string>>
                        {
                            headerGrid
                        },
                        new List<ICsvGrid<string>>
                        {
                            GetDisplayedValuesGrid()
                        }
                    }, "");

            return new CustomReportLayout(ReportName, trialName, subjectName, layoutGrid, toDisplay, csvGrid);
        }

        public ICsvGrid<string> GetDisplayedValuesGrid()
        {
            // Displays whose data has at most this many rows are listed together as single-value
            // metrics; those up to maxHeightForGridStacking rows are packed into blocks; taller
            // ones are appended after the blocks.
            int singleValueMetricsRowCount = 1;
            int maxHeightForGridStacking = 7;

            //get displays with data, then group by number of row
            var displaysWithData = Displays.Where(d => d != null).Select(d => d.Data).GroupBy(d => d.GetGrid().Count());
            // Only the first group with a key of 0 or 1, in order of first appearance, is taken.
            var singleValueMetrics = displaysWithData.Where(group => group.Key <= singleValueMetricsRowCount).FirstOrDefault();
            // Each entry is one block, a list of stacked entries, and each stacked entry is a list
            // of grids; y picks the current block and x counts the rows already used in it.
            var elementsByRow = new List<List<List<ICsvGrid<string>>>>();
            elementsByRow.Add(new List<List<ICsvGrid<string>>>());
            int x = 0;
            int y = 0;
            int maxHeightPerColumn = 16;

            if (singleValueMetrics != null)
            {
                //add single value metrics label
                elementsByRow[y].Add(new List<ICsvGrid<string>>
                 {
                      new PopulatedGrid<string>(new List<IEnumerable<string>>
                            {
                                new List<string>{Resources.SingleValueMetrics},
                            })
                 });

                // Every single-value metric becomes its own stacked entry under the label.
                elementsByRow[y].Add(new List<ICsvGrid<string>>
                 {
                      new NestedGrid<string>(singleValueMetrics.Select(row => new List<ICsvGrid<string>>() { row }).ToList(), "")
                 });

                elementsByRow[y].Add(new List<ICsvGrid<string>>
                 {
                      new PopulatedGrid<string>(new List<IEnumerable<string>>
                            {
                                new List<string>{""},
                            }),
                      new PopulatedGrid<string>(new List<IEnumerable<string>>
                            {
                                new List<string>{""},
                            })
                 });
                // The label row plus one row per metric: three single-value metrics give x = 4;
                // the blank spacer entry is not counted.
                x += 1 + singleValueMetrics.Count();
            }

            // Packed in ascending height order, so shorter grids fill blocks before taller ones.
            var emgMetrics = displaysWithData.Where(group => group.Key <= maxHeightForGridStacking && group.Key > singleValueMetricsRowCount).OrderBy(group => group.Key);   //emg displays and display groups with less height than maxHeightForGridStacking

            foreach (var group in emgMetrics)
            {
                foreach (var display in group)
                {
                    // A display that would pass 16 rows opens a new block: with x = 12 and a 4-row
                    // group, 12 + 4 + 1 = 17 > 16, so y advances and x resets to 0. A display is
                    // placed even if it alone exceeds the limit.
                    if (x + group.Key + 1 > maxHeightPerColumn)
                    {
                        elementsByRow.Add(new List<List<ICsvGrid<string>>>());

                        y++;
                        x = 0;
                    }
                    elementsByRow[y].Add(new List<ICsvGrid<string>>
                    {
                        display
                    });

                    // Spacer entry of two blank single-cell grids after each display.
                    elementsByRow[y].Add(new List<ICsvGrid<string>>
                    {
                        new PopulatedGrid<string>(new List<IEnumerable<string>>
                        {
                            new List<string>{""}
                        }),
                        new PopulatedGrid<string>(new List<IEnumerable<string>>
                        {
                            new List<string>{""}
                        })
                    });

                    // Advances by the display's height plus one; with key 4, x grows by 5.
                    x += 1 + group.Key;
                }
            }

            List<ICsvGrid<string>> imuMetricsGrid = new();

            // Tall grids skip block packing and are each followed by one blank single-cell grid.
            foreach (var display in displaysWithData.Where(group => group.Key > maxHeightForGridStacking).SelectMany(a => a))  //imu displays and groups with more height than maxHeightForGridStacking
            {
                imuMetricsGrid.Add(display);
                imuMetricsGrid.Add(new PopulatedGrid<string>(new List<IEnumerable<string>>
                        {
                            new List<string>{""}
                        }));
            }

            // The result is a single row holding each block as its own nested grid, followed by
            // the tall grids and their spacers.
            return new NestedGrid<string>(new List<List<ICsvGrid<string>>>
            {
                elementsByRow.Select(row => (ICsvGrid<string>)new NestedGrid<string>(row, "")).Concat(imuMetricsGrid).ToList()
            }, "");
        }
    }
}

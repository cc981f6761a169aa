/*
 * Keeps in-memory snapshots of chart series and table grids, keyed by an ID string, so the
 * controls can be rebuilt later from the saved data. The save methods copy series points into
 * plain DataPointData objects, or copy rows and columns into a detached DataGridView. They then
 * replace any entry with the same ID or append a new one. The load methods look the ID up and
 * write the snapshot back into the control passed in, and an unknown ID leaves that control as it
 * is. Both lists are static, shared by every caller and created on first use, and most methods log
 * exceptions instead of throwing them.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Newtonsoft.Json;
using IXNODEX;

namespace IXNODEX.BalanceConnection.Output.Helpers
{
    /// <summary>
    /// Class to save the current state of the OSD.
    /// The OSD is runtime memory objects which cannot be serialized, so we keep clones of the data.
    /// Data: Tables and Charts with series consisting of points
    /// </summary>
    public static class OSDStateRetriever
    {
        private static readonly ILog _logger = LogManager.GetLogger(typeof(OSDStateRetriever));

        /// <summary>
        /// Table snapshots, one per ID as long as entries are added only through SaveDataGridView,
        /// which replaces an existing entry instead of appending.
        /// </summary>
        public static List<TableData> TableDataList { get; set; }

        /// <summary>
        /// Chart snapshots, one per ID when filled only through SaveChartSeries; null until a
        /// method here first touches it.
        /// </summary>
        public static List<ChartData> ChartDataList { get; set; }

        public static void SaveChartSeries(Chart chart, string GUID, HistogramData[] histogramDatas)
        {
            try
            {
                if (ChartDataList == null)
                {
                    ChartDataList = new List<ChartData>();
                }

                var seriesList = new List<ChartSeriesData>();

                // Each series is captured only by name and by its points' X value, Y values and
                // tag; other series settings such as chart type are not stored.
                foreach (var series in chart.Series)
                {
                    var seriesData = new ChartSeriesData
                    {
                        Name = series.Name,
                        Points = new List<DataPointData>()
                    };

                    foreach (var point in series.Points)
                    {
                        seriesData.Points.Add(new DataPointData 
                        { 
                            XValue = point.XValue,
                            YValues = point.YValues,
                            Tag = point.Tag
                        });
                    }
                    seriesList.Add(seriesData);
                }

                // IDs match by exact, case-sensitive string equality; -1 means no snapshot exists
                // yet for this ID.
                var index = ChartDataList.FindIndex(delegate (ChartData data)
                {
                    return data.ID.Equals(GUID);
                });

                var cdata = new ChartData
                {
                    ID = GUID,
                    Series = seriesList
                };
                // A null or empty histogram array leaves HistogramDatas null; otherwise each entry
                // is deep-cloned through DeepClone and cast back to HistogramData.
                if (!histogramDatas.IsNullOrEmpty())
                {
                    cdata.HistogramDatas = histogramDatas.Select(data => data.DeepClone()).Cast<HistogramData>().ToArray();
                }

                // Replacing in place keeps a single entry per ID and keeps its position in the
                // list.
                if (index == -1)
                {
                    ChartDataList.Add(cdata);
                }
                else
                {
                    ChartDataList[index] = cdata;
                }
            }
            catch (Exception ex)
            {
                _logger.Error("SaveChartSeries: " + ex.FlatMessage());
            }
        }

        /// <summary>
        /// Restores the snapshot saved under GUID into chart and returns its histogram data. It
        /// returns an empty array when the ID is unknown or an exception occurs, but null when the
        /// snapshot was saved without histograms.
        /// </summary>
        public static HistogramData[] LoadChartSeries(Chart chart, string GUID)
        {
            try
            {
                if (ChartDataList == null)
                {
                    ChartDataList = new List<ChartData>();
                }

                var index = ChartDataList.FindIndex(delegate (ChartData data)
                {
                    return data.ID.Equals(GUID);
                });

                if (index != -1)
                {
                    // A series already in the chart with the same name is reused and emptied, and
                    // a missing one is created; chart series absent from the snapshot are left
                    // untouched.
                    foreach (ChartSeriesData s in ChartDataList[index].Series.ToList())
                    {
                        Series s2 = chart.Series.FindByName(s.Name) ?? new Series(s.Name);

                        if (s2.Points.Count > 0)
                        {
                            s2.Points.Clear();
                        }

                        foreach (var point in s.Points)
                        {
                            var p = new DataPoint();
                            p.XValue = point.XValue;
                            p.YValues = point.YValues;
                            p.Tag = point.Tag;

                            s2.Points.Add(p);
                        }

                        // The custom PixelPointWidth attribute draws each point 20 pixels wide,
                        // and it is set on every restored series.
                        s2["PixelPointWidth"] = "20";

                        // Only newly created series are added; a reused series is already in the
                        // collection, and the chart rejects a second series with the same name.
                        if (chart.Series.IndexOf(s2) == -1)
                        {
                            chart.Series.Add(s2);
                        }

                    }
                    return ChartDataList[index].HistogramDatas;
                }
                else
                {
                    return new HistogramData[0];
                }
            }
            catch (Exception ex)
            {
                _logger.Error("LoadChartSeries: " + ex.FlatMessage());
                return new HistogramData[0];
            }
        }

        /// <summary>
        /// Snapshots a grid under GUID by building a detached DataGridView from cloned columns and
        /// rows, overwriting any earlier snapshot with that ID.
        /// </summary>
        public static void SaveDataGridView(DataGridView original, string GUID)
        {
            try
            {
                if (TableDataList == null)
                {
                    TableDataList = new List<TableData>();
                }

                var clone = new DataGridView();

                foreach (DataGridViewColumn column in original.Columns)
                {
                    clone.Columns.Add((DataGridViewColumn) column.Clone());
                }

                foreach (DataGridViewRow row in original.Rows)
                {
                    // The placeholder row offered for entering new data is skipped, so only real
                    // rows are kept.
                    if (!row.IsNewRow)
                    {
                        DataGridViewRow nr = (DataGridViewRow) row.Clone();
                        // Values are assigned cell by cell by position, so the cloned row holds
                        // the same cell values as the original.
                        for (int i = 0; i < row.Cells.Count; i++)
                        {
                            nr.Cells[i].Value = row.Cells[i].Value;
                        }
                        
                        clone.Rows.Add(nr);
                    }
                }

                clone.AllowUserToAddRows = original.AllowUserToAddRows;
                clone.AllowUserToDeleteRows = original.AllowUserToDeleteRows;
                clone.ReadOnly = original.ReadOnly;
                // Keeps the bound source object itself; LoadTableSeries rebinds to a non-null
                // source instead of rebuilding rows.
                clone.DataSource = original.DataSource;

                var index = TableDataList.FindIndex(delegate (TableData data)
                {
                    return data.ID.Equals(GUID);
                });

                var tdata = new TableData
                {
                    ID = GUID,
                    CloneGrid = clone
                };

                if (index == -1)
                {
                    TableDataList.Add(tdata);
                }
                else
                {
                    TableDataList[index] = tdata;
                }

            }
            catch (Exception ex)
            {
                _logger.Error("SaveDataGridView: " + ex.FlatMessage());
            }
        }

        /// <summary>
        /// Drops the table snapshot for GUID, and an unknown ID does nothing; unlike the other
        /// methods it has no try/catch, so exceptions reach the caller.
        /// </summary>
        public static void ClearDataGridView(string GUID)
        {
            if (TableDataList == null)
            {
                TableDataList = new List<TableData>();
            }

            TableDataList.RemoveAll(delegate (TableData data)
            {
                return data.ID.Equals(GUID);
            });


        }

        /// <summary>
        /// Restores the table snapshot for GUID into dataGrid, either by rebinding to its saved
        /// source or by rebuilding columns and rows from the clone.
        /// </summary>
        public static void LoadTableSeries(DataGridView dataGrid, string GUID)
        {
            try
            {
                if (TableDataList == null)
                {
                    TableDataList = new List<TableData>();
                }

                int index = TableDataList.FindIndex(delegate (TableData data)
                {
                    return data.ID.Equals(GUID);
                });

                if (index != -1)
                {
                    var saved = TableDataList[index].CloneGrid;
                    if (saved.DataSource == null)
                    {
                        // The grid is unbound first because the rows of a data-bound grid cannot
                        // be cleared directly; its current rows and columns are then removed.
                        dataGrid.DataSource = null;
                        dataGrid.Rows.Clear();
                        dataGrid.Columns.Clear();

                        // Columns and rows are cloned again from the snapshot instead of moved, so
                        // the snapshot stays intact for later loads.
                        foreach (DataGridViewColumn column in saved.Columns)
                        {
                            dataGrid.Columns.Add((DataGridViewColumn) column.Clone());
                        }

                        foreach (DataGridViewRow row in saved.Rows)
                        {
                            if (!row.IsNewRow)
                            {
                                DataGridViewRow nr = (DataGridViewRow) row.Clone();
                                for (int i = 0; i < row.Cells.Count; i++)
                                {
                                    nr.Cells[i].Value = row.Cells[i].Value;
                                }

                                dataGrid.Rows.Add(nr);
                            }
                        }
                    }
                    else
                    {
                        // A bound snapshot is restored only by pointing the grid at the same
                        // source object; in this branch the grid's current columns are not cleared
                        // first.
                        dataGrid.DataSource = saved.DataSource;
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.Error("LoadTableSeries: " + ex.FlatMessage());
            }
        }
    }

    /// <summary>
    /// Plain copy of one chart series, holding its name and its points.
    /// </summary>
    public class ChartSeriesData
    {
        public string Name { get; set; }
        public List<DataPointData> Points { get; set; }       
    }

    /// <summary>
    /// Pairs an ID with a detached grid holding copied columns, row values and, for bound grids,
    /// the data source.
    /// </summary>
    public class TableData
    {
        public string ID { get; set; }
        public DataGridView CloneGrid { get; set; }
    }

    /// <summary>
    /// Chart snapshot made of the ID, the copied series and optional deep-cloned histogram data.
    /// </summary>
    public class ChartData
    {
        public string ID { get; set; }
        public List<ChartSeriesData> Series { get; set; }
        public HistogramData[] HistogramDatas { get; set; }
    }

    public enum OSDFilterType
    {
         Gradient = 0,
         AreaUnderCurve
    }
    public enum OSDTrendlineType
    {
        LinearTrendLine = 0,
        PolynomialTrendLine = 1,
        ExponentialTrendLine = 2,
        PowerTrendLine = 3,
        MovingAverageTrendLine = 4,
        LogarithmicTrendLine = 5,
    }

    /// <summary>
    /// Copy of one chart point; YValues holds every Y value the point carries.
    /// </summary>
    public class DataPointData
    {
        public double XValue { get; set; }
        public double[] YValues { get; set; }
        public object Tag { get; set; }
    }
}

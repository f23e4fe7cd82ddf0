using UnityEngine;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// A data table from Resources: tab-separated text, a header line of column names, then one row a
/// line. Rows are handed to readRow in order, each once, as gotoRow reaches them.
/// </summary>
public abstract class HDDataFile
{
    string path;
    bool isTrueRead;
    List<string> rows;
    int readCount;

    public int Length
    {
        get { return rows == null ? 0 : rows.Count; }
    }

    protected HDDataFile(string path, bool isTrueRead)
    {
        this.path = path;
        this.isTrueRead = isTrueRead;
    }

    /// <summary>
    /// Loads the table text and splits it into its header and data rows.
    /// </summary>
    protected void prepare()
    {
        rows = new List<string>();
        readCount = 0;

        TextAsset asset = Resources.Load<TextAsset>(path);
        bool headerRead = false;

        foreach (string line in asset.text.Split('\n'))
        {
            string row = line.TrimEnd('\r');
            if (row.Trim().Length == 0)
                continue;

            // The first line names the columns.
            if (headerRead)
                rows.Add(row);
            headerRead = true;
        }
    }

    /// <summary>
    /// Reads every row not yet read up to idx (or to the last row).
    /// </summary>
    protected void gotoRow(int idx)
    {
        while (readCount <= idx && readCount < Length)
        {
            RowReader reader = new RowReader(rows[readCount]);
            readCount++;
            readRow(reader, isTrueRead);
        }
    }

    protected abstract void readRow(RowReader reader, bool isTrueRead);

    /// <summary>
    /// Reads one row's cells left to right; an empty or missing cell reads as null or 0.
    /// </summary>
    public class RowReader
    {
        string[] cells;
        int index;

        public RowReader(string row)
        {
            cells = row.Split('\t');
            index = 0;
        }

        public string getString()
        {
            string cell = index < cells.Length ? cells[index] : string.Empty;
            index++;

            if (cell.Length == 0)
                return null;

            return cell;
        }

        public int getInt()
        {
            string cell = getString();
            return cell == null ? 0 : int.Parse(cell, CultureInfo.InvariantCulture);
        }

        public long getLong()
        {
            string cell = getString();
            return cell == null ? 0 : long.Parse(cell, CultureInfo.InvariantCulture);
        }
    }
}

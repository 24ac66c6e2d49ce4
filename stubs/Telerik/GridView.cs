// Stands in for Telerik's grid view: a DataGrid whose columns are Telerik-typed, with sort, group
// and filter descriptors and a CSV export of its rows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using Telerik.Windows.Controls.GridView;
using Telerik.Windows.Data;

namespace Telerik.Windows.Data
{
    public class SortDescriptor
    {
        public string Member { get; set; }
        public ListSortDirection SortDirection { get; set; }
    }

    public class DescriptorCollection<T> : System.Collections.ObjectModel.ObservableCollection<T>
    {
        public void AddRange(IEnumerable<T> items)
        {
            foreach (T item in items.ToList())
                Add(item);
        }
    }
}

namespace Telerik.Windows.Controls
{
    [Flags]
    public enum GridViewClipboardCopyMode
    {
        None = 0,
        Cells = 1,
        Header = 2
    }

    public enum ExportFormat
    {
        Csv
    }

    public class GridViewExportOptions
    {
        public ExportFormat Format { get; set; }
        public bool ShowColumnHeaders { get; set; }
        public bool ShowColumnFooters { get; set; }
        public bool ShowGroupFooters { get; set; }
    }

    /// <summary>
    /// A text column bound to one member of the row.
    /// </summary>
    public class GridViewColumn : DataGridTextColumn
    {
        public bool IsVisible
        {
            get { return Visibility == Visibility.Visible; }
            set { Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// The member that the column shows.
        /// </summary>
        public string DataMemberBinding
        {
            get { var binding = Binding as System.Windows.Data.Binding; return binding == null || binding.Path == null ? null : binding.Path.Path; }
        }

        public void CopyPropertiesFrom(GridViewColumn source)
        {
            Header = source.Header;
            Binding = source.Binding;
            Width = source.Width;
            IsVisible = source.IsVisible;
            SortMemberPath = source.SortMemberPath;
        }
    }

    /// <summary>
    /// A column declared in XAML, bound through DataMemberBinding.
    /// </summary>
    public class GridViewDataColumn : GridViewColumn
    {
        public new BindingBase DataMemberBinding
        {
            get { return Binding; }
            set { Binding = value; }
        }
    }

    public class RadGridView : GridViewDataControl
    {
    }
}

namespace Telerik.Windows.Controls.GridView
{
    /// <summary>
    /// The grid's columns, seen as Telerik-typed columns; XAML adds its columns through IList.
    /// </summary>
    public class GridViewColumnCollection : IList<Controls.GridViewColumn>, IList
    {
        private readonly IList<DataGridColumn> _columns;

        internal GridViewColumnCollection(IList<DataGridColumn> columns)
        {
            _columns = columns;
        }

        public Controls.GridViewColumn this[int index]
        {
            get { return (Controls.GridViewColumn)_columns[index]; }
            set { _columns[index] = value; }
        }

        public int Count { get { return _columns.Count; } }
        public bool IsReadOnly { get { return false; } }
        public void Add(Controls.GridViewColumn item) { _columns.Add(item); }
        public void Clear() { _columns.Clear(); }
        public bool Contains(Controls.GridViewColumn item) { return _columns.Contains(item); }
        public void CopyTo(Controls.GridViewColumn[] array, int arrayIndex) { this.ToList().CopyTo(array, arrayIndex); }
        public int IndexOf(Controls.GridViewColumn item) { return _columns.IndexOf(item); }
        public void Insert(int index, Controls.GridViewColumn item) { _columns.Insert(index, item); }
        public bool Remove(Controls.GridViewColumn item) { return _columns.Remove(item); }
        public void RemoveAt(int index) { _columns.RemoveAt(index); }
        public IEnumerator<Controls.GridViewColumn> GetEnumerator() { return _columns.OfType<Controls.GridViewColumn>().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
        object IList.this[int index] { get { return this[index]; } set { this[index] = (Controls.GridViewColumn)value; } }
        bool IList.IsFixedSize { get { return false; } }
        bool ICollection.IsSynchronized { get { return false; } }
        object ICollection.SyncRoot { get { return this; } }
        int IList.Add(object value) { Add((Controls.GridViewColumn)value); return Count - 1; }
        bool IList.Contains(object value) { return _columns.Contains(value as DataGridColumn); }
        int IList.IndexOf(object value) { return _columns.IndexOf(value as DataGridColumn); }
        void IList.Insert(int index, object value) { Insert(index, (Controls.GridViewColumn)value); }
        void IList.Remove(object value) { Remove((Controls.GridViewColumn)value); }
        void ICollection.CopyTo(Array array, int index) { ((ICollection)this.ToList()).CopyTo(array, index); }
    }

    /// <summary>
    /// A DataGrid whose generated columns are Telerik columns, sorted by its sort descriptors.
    /// </summary>
    public class GridViewDataControl : DataGrid
    {
        public GridViewDataControl()
        {
            SortDescriptors = new DescriptorCollection<SortDescriptor>();
            // Group and filter descriptors are only kept here, and the rows are never grouped or
            // filtered. Telerik's grid applies both to its rows.
            GroupDescriptors = new DescriptorCollection<object>();
            FilterDescriptors = new DescriptorCollection<object>();
            SortDescriptors.CollectionChanged += (s, e) => ApplySort();
        }

        public new GridViewColumnCollection Columns
        {
            get { return new GridViewColumnCollection(base.Columns); }
        }

        public DescriptorCollection<SortDescriptor> SortDescriptors { get; private set; }
        public DescriptorCollection<object> GroupDescriptors { get; private set; }
        public DescriptorCollection<object> FilterDescriptors { get; private set; }

        public new GridViewClipboardCopyMode ClipboardCopyMode
        {
            get
            {
                return base.ClipboardCopyMode == DataGridClipboardCopyMode.None ? GridViewClipboardCopyMode.None
                    : base.ClipboardCopyMode == DataGridClipboardCopyMode.IncludeHeader ? GridViewClipboardCopyMode.Cells | GridViewClipboardCopyMode.Header
                    : GridViewClipboardCopyMode.Cells;
            }
            set
            {
                base.ClipboardCopyMode = !value.HasFlag(GridViewClipboardCopyMode.Cells) ? DataGridClipboardCopyMode.None
                    : value.HasFlag(GridViewClipboardCopyMode.Header) ? DataGridClipboardCopyMode.IncludeHeader
                    : DataGridClipboardCopyMode.ExcludeHeader;
            }
        }

        public Visibility RowIndicatorVisibility
        {
            get { return HeadersVisibility.HasFlag(DataGridHeadersVisibility.Row) ? Visibility.Visible : Visibility.Collapsed; }
            set { HeadersVisibility = value == Visibility.Visible ? DataGridHeadersVisibility.All : DataGridHeadersVisibility.Column; }
        }

        /// <summary>
        /// These only store a value and change nothing on screen, unlike the Telerik properties of
        /// the same names.
        /// </summary>
        public bool ShowGroupPanel { get; set; }
        public bool CanUserFreezeColumns { get; set; }
        public bool IsFilteringAllowed { get; set; }
        public bool AutoExpandGroups { get; set; }
        public Style AlternateRowStyle { get; set; }
        public StyleSelector AlternateRowStyleSelector { get; set; }
        public Brush ColumnBackground { get; set; }

        public Brush AlternateRowBackground
        {
            get { return AlternatingRowBackground; }
            set { AlternatingRowBackground = value; }
        }

        protected override void OnAutoGeneratingColumn(DataGridAutoGeneratingColumnEventArgs e)
        {
            base.OnAutoGeneratingColumn(e);
            e.Column = new Controls.GridViewColumn { Header = e.PropertyName, Binding = new Binding(e.PropertyName), SortMemberPath = e.PropertyName };
        }

        protected override void OnItemsSourceChanged(IEnumerable oldValue, IEnumerable newValue)
        {
            base.OnItemsSourceChanged(oldValue, newValue);
            ApplySort();
        }

        private void ApplySort()
        {
            Items.SortDescriptions.Clear();
            foreach (SortDescriptor sort in SortDescriptors.GroupBy(s => s.Member).Select(g => g.Last()))
                Items.SortDescriptions.Add(new SortDescription(sort.Member, sort.SortDirection));
        }

        /// <summary>
        /// Writes the rows, in the order shown, as CSV: one line a row, the visible columns only,
        /// each value as its column's converter shows it, with a header line when asked.
        /// </summary>
        public void Export(Stream stream, GridViewExportOptions options)
        {
            var columns = Columns.Where(c => c.IsVisible && c.DataMemberBinding != null).ToList();
            var writer = new StreamWriter(stream, new UTF8Encoding(false));
            if (options.ShowColumnHeaders)
                writer.WriteLine(string.Join(",", columns.Select(c => Csv(c.Header))));
            foreach (object row in Items)
            {
                writer.WriteLine(string.Join(",", columns.Select(c =>
                {
                    var property = row.GetType().GetProperty(c.DataMemberBinding);
                    object value = property == null ? null : property.GetValue(row, null);
                    var binding = (Binding)c.Binding;
                    return Csv(binding.Converter == null ? value : binding.Converter.Convert(value, typeof(string), binding.ConverterParameter, CultureInfo.CurrentCulture));
                })));
            }
            writer.Flush();
        }

        private static string Csv(object value)
        {
            string text = value == null ? string.Empty : value.ToString();
            return text.IndexOfAny(new[] { ',', '"', '\n', '\r' }) < 0 ? text : "\"" + text.Replace("\"", "\"\"") + "\"";
        }
    }
}

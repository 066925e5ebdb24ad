// Stand-in for the document framework the host shell provides: only the members the batch
// movement document calls, doing the plainest work that lets it run.
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ReflectionStudio.Components.UserControls
{
    /// <summary>
    /// A document the shell shows: a titled user control that the shell sets up with its parameters.
    /// </summary>
    public class DocumentBase : UserControl
    {
        public string Title { get; set; }

        public virtual void SetUp(Dictionary<string, object> dicParamater)
        {
        }
    }
}

namespace Labs.Filtering
{
    /// <summary>
    /// A data grid; the filter row of the framework's grid is left out.
    /// </summary>
    public class FilteringDataGrid : DataGrid
    {
    }
}

namespace ReflectionStudio.Core.Database
{
    /// <summary>
    /// The shell's data set; it holds an ABPOS table.
    /// </summary>
    public class INTEXDataSet : DataSet
    {
        public INTEXDataSet()
        {
            Tables.Add("ABPOS");
        }

        public DataTable ABPOS
        {
            get { return Tables["ABPOS"]; }
        }
    }
}

namespace ReflectionStudio.Core.Events
{
    public enum StatusEventType
    {
        Start,
        End
    }

    public static class Tracer
    {
        public static void Error(string strMessage, Exception ex)
        {
            Console.Error.WriteLine(strMessage);
            Console.Error.WriteLine(ex);
        }
    }

    /// <summary>
    /// Status messages for the shell's status bar, written to standard output here.
    /// </summary>
    public class EventDispatcher
    {
        public static readonly EventDispatcher Instance = new EventDispatcher();

        public void RaiseStatus(string strMessage, StatusEventType type)
        {
            Console.WriteLine(type + ": " + strMessage);
        }
    }
}

namespace ReflectionStudio.Core.Helpers
{
    /// <summary>
    /// Shows the wait cursor on the element until disposed.
    /// </summary>
    public class LongOperation : IDisposable
    {
        private readonly FrameworkElement element;
        private readonly Cursor cursorBefore;

        public LongOperation(FrameworkElement element, string strText)
        {
            this.element = element;
            cursorBefore = element.Cursor;
            element.Cursor = Cursors.Wait;
        }

        public void Dispose()
        {
            element.Cursor = cursorBefore;
        }
    }
}

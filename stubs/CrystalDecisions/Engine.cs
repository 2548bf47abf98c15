// Plain stand-in for the Crystal Reports engine: a report holds the tables it defines and the
// rows bound to them, and sections holding named text objects. Nothing is laid out or printed.
using System;
using System.Collections.Generic;

namespace CrystalDecisions.CrystalReports.Engine
{
    /// <summary>The class the generated report definitions derive from.</summary>
    public class ReportClass
    {
        protected ReportClass(params string[] tableNames)
        {
            Database = new Database(tableNames);
        }

        public Database Database { get; }
    }

    public class Database
    {
        internal Database(string[] tableNames)
        {
            Tables = new Tables(tableNames);
        }

        public Tables Tables { get; }
    }

    public class Tables
    {
        private readonly List<Table> tables = new List<Table>();

        internal Tables(string[] names)
        {
            foreach (string name in names)
                tables.Add(new Table(name));
        }

        /// <summary>A name the report does not define fails the lookup.</summary>
        public Table this[string name]
        {
            get
            {
                Table table = tables.Find(t => t.Name == name);
                if (table == null)
                    throw new ArgumentException("Invalid table name: " + name);
                return table;
            }
        }

        internal Table this[int index] => tables[index];

        internal int Count => tables.Count;
    }

    public class Table
    {
        internal Table(string name)
        {
            Name = name;
        }

        public string Name { get; }

        /// <summary>The rows bound to the table: a DataTable or a DataView.</summary>
        public object DataSource { get; private set; }

        public void SetDataSource(object dataSource)
        {
            DataSource = dataSource;
        }
    }

    public class Section
    {
        public Section(params ReportObject[] objects)
        {
            ReportObjects = new ReportObjects(objects);
        }

        public ReportObjects ReportObjects { get; }
    }

    public class ReportObjects
    {
        private readonly ReportObject[] objects;

        internal ReportObjects(ReportObject[] objects)
        {
            this.objects = objects;
        }

        public ReportObject this[string name]
        {
            get
            {
                ReportObject found = Array.Find(objects, o => o.Name == name);
                if (found == null)
                    throw new ArgumentException("Invalid report object name: " + name);
                return found;
            }
        }
    }

    public class ReportObject
    {
        public ReportObject(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class TextObject : ReportObject
    {
        public TextObject(string name, string text) : base(name)
        {
            Text = text;
        }

        public string Text { get; set; }
    }
}

// Stand-in for ServiceStack OrmLite (not served by NuGet here): the IDbConnection extension methods
// the program calls, over SQLite. Values always go in as SQL parameters. A predicate of the form
// x.Column == value is narrowed in SQL; every predicate is then applied in memory to the rows read.
// [Reference] List<Child> properties are loaded and saved one level deep through Child.<Parent>Id.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;

namespace ServiceStack.OrmLite
{
    public static class OrmLiteExtensions
    {
        public static IDbTransaction OpenTransaction(this IDbConnection db)
        {
            return db.BeginTransaction();
        }

        public static int ExecuteSql(this IDbConnection db, string sql)
        {
            return Execute(db, sql);
        }

        public static int ExecuteNonQuery(this IDbConnection db, string sql)
        {
            return Execute(db, sql);
        }

        public static bool TableExists<T>(this IDbConnection db)
        {
            using (IDbCommand command = Command(db, "SELECT COUNT(*) FROM sqlite_master WHERE type = 'table' AND name = @p0", typeof(T).Name))
            {
                return Convert.ToInt64(command.ExecuteScalar()) > 0;
            }
        }

        public static void CreateTable<T>(this IDbConnection db)
        {
            CreateTable(db, TableModel.Get(typeof(T)), false);
        }

        public static void CreateTableIfNotExists<T>(this IDbConnection db)
        {
            CreateTable(db, TableModel.Get(typeof(T)), true);
        }

        public static void DropTable<T>(this IDbConnection db)
        {
            Execute(db, "DROP TABLE IF EXISTS " + TableModel.Quote(TableModel.Get(typeof(T)).Name));
        }

        public static List<T> Select<T>(this IDbConnection db)
        {
            return Query(db, TableModel.Get(typeof(T)), null, null).Cast<T>().ToList();
        }

        public static List<T> Select<T>(this IDbConnection db, Expression<Func<T, bool>> predicate)
        {
            return Where(db, predicate);
        }

        /// <summary>The first matching row, or null.</summary>
        public static T Single<T>(this IDbConnection db, Expression<Func<T, bool>> predicate)
        {
            return Where(db, predicate).FirstOrDefault();
        }

        public static List<T> LoadSelect<T>(this IDbConnection db)
        {
            List<T> rows = db.Select<T>();
            rows.ForEach(row => LoadReferences(db, row));
            return rows;
        }

        public static List<T> LoadSelect<T>(this IDbConnection db, Expression<Func<T, bool>> predicate)
        {
            List<T> rows = Where(db, predicate);
            rows.ForEach(row => LoadReferences(db, row));
            return rows;
        }

        /// <summary>The row with this Id and its references, or null.</summary>
        public static T LoadSingleById<T>(this IDbConnection db, object id)
        {
            TableModel model = TableModel.Get(typeof(T));
            T row = Query(db, model, model.Id, id).Cast<T>().FirstOrDefault();
            if (row != null)
            {
                LoadReferences(db, row);
            }
            return row;
        }

        /// <summary>
        /// Inserts the row when its Id is default or not in the table (an AutoIncrement Id is then set
        /// on the object), otherwise updates it; returns true when it inserted. With references, each
        /// child of a [Reference] list then gets the parent's Id in &lt;Parent&gt;Id and is saved.
        /// </summary>
        public static bool Save<T>(this IDbConnection db, T obj, bool references = false)
        {
            TableModel model = TableModel.Get(typeof(T));
            bool inserted = SaveRow(db, model, obj);
            if (references)
            {
                object id = model.Id.GetValue(obj);
                foreach (PropertyInfo reference in model.References)
                {
                    var children = (System.Collections.IList)reference.GetValue(obj);
                    if (children == null)
                    {
                        continue;
                    }
                    TableModel childModel = TableModel.Get(TableModel.ChildType(reference));
                    PropertyInfo parentId = ParentIdColumn(childModel, model);
                    foreach (object child in children)
                    {
                        parentId.SetValue(child, Convert.ChangeType(id, Nullable.GetUnderlyingType(parentId.PropertyType) ?? parentId.PropertyType));
                        SaveRow(db, childModel, child);
                    }
                }
            }
            return inserted;
        }

        /// <summary>Saves each row; returns how many were inserted.</summary>
        public static int SaveAll<T>(this IDbConnection db, IEnumerable<T> objs)
        {
            TableModel model = TableModel.Get(typeof(T));
            // Each row is saved with its own statements and no transaction is opened here, unlike
            // OrmLite's SaveAll, which saves the whole collection in one transaction, so rows
            // saved before a failure stay saved.
            return objs.Count(obj => SaveRow(db, model, obj));
        }

        public static void InsertAll<T>(this IDbConnection db, IEnumerable<T> objs)
        {
            TableModel model = TableModel.Get(typeof(T));
            // No transaction is opened here, unlike OrmLite's InsertAll, which inserts the
            // collection in one transaction, so rows inserted before a failing row stay in the
            // table.
            foreach (T obj in objs)
            {
                Insert(db, model, obj);
            }
        }

        public static int DeleteAll<T>(this IDbConnection db)
        {
            return Execute(db, "DELETE FROM " + TableModel.Quote(TableModel.Get(typeof(T)).Name));
        }

        /// <summary>Deletes the given rows by Id, in one statement.</summary>
        public static int DeleteAll<T>(this IDbConnection db, IEnumerable<T> rows)
        {
            TableModel model = TableModel.Get(typeof(T));
            object[] ids = rows.Select(row => TableModel.ToDb(model.Id.GetValue(row), model.Id.PropertyType)).ToArray();
            if (ids.Length == 0)
            {
                return 0;
            }
            return Execute(db, "DELETE FROM " + TableModel.Quote(model.Name) + " WHERE " + TableModel.Quote("Id")
                + " IN (" + string.Join(", ", ids.Select((id, i) => "@p" + i)) + ")", ids);
        }

        /// <summary>Deletes the row with the same Id as the given one.</summary>
        public static int Delete<T>(this IDbConnection db, T row)
        {
            TableModel model = TableModel.Get(typeof(T));
            return DeleteById(db, model, model.Id.GetValue(row));
        }

        /// <summary>Deletes the matching rows by Id.</summary>
        public static int Delete<T>(this IDbConnection db, Expression<Func<T, bool>> predicate)
        {
            return db.DeleteAll(Where(db, predicate));
        }

        private static IDbCommand Command(IDbConnection db, string sql, params object[] values)
        {
            IDbCommand command = db.CreateCommand();
            command.CommandText = sql;
            for (int i = 0; i < values.Length; i++)
            {
                IDbDataParameter parameter = command.CreateParameter();
                parameter.ParameterName = "@p" + i;
                parameter.Value = values[i];
                command.Parameters.Add(parameter);
            }
            return command;
        }

        private static int Execute(IDbConnection db, string sql, params object[] values)
        {
            using (IDbCommand command = Command(db, sql, values))
            {
                return command.ExecuteNonQuery();
            }
        }

        private static void CreateTable(IDbConnection db, TableModel model, bool ifNotExists)
        {
            Execute(db, model.CreateTableSql(ifNotExists));
            foreach (string sql in model.CreateIndexSql())
            {
                Execute(db, sql);
            }
        }

        /// <summary>All rows, or those whose column equals the value.</summary>
        private static List<object> Query(IDbConnection db, TableModel model, PropertyInfo column, object value)
        {
            string sql = "SELECT " + model.ColumnList + " FROM " + TableModel.Quote(model.Name);
            var values = new List<object>();
            if (column != null)
            {
                sql += " WHERE " + TableModel.Quote(column.Name) + " = @p0";
                values.Add(TableModel.ToDb(value, column.PropertyType));
            }
            var rows = new List<object>();
            using (IDbCommand command = Command(db, sql, values.ToArray()))
            using (IDataReader reader = command.ExecuteReader())
            {
                while (reader.Read())
                {
                    object row = Activator.CreateInstance(model.Type);
                    for (int i = 0; i < model.Columns.Count; i++)
                    {
                        object field = TableModel.FromDb(reader.GetValue(i), model.Columns[i].PropertyType);
                        if (field != null || !model.Columns[i].PropertyType.IsValueType)
                        {
                            model.Columns[i].SetValue(row, field);
                        }
                    }
                    rows.Add(row);
                }
            }
            return rows;
        }

        private static List<T> Where<T>(IDbConnection db, Expression<Func<T, bool>> predicate)
        {
            TableModel model = TableModel.Get(typeof(T));
            PropertyInfo column = null;
            object value = null;
            var equal = predicate.Body as BinaryExpression;
            if (equal != null && equal.NodeType == ExpressionType.Equal)
            {
                ParameterExpression parameter = predicate.Parameters[0];
                if (!ColumnEquals(model, parameter, equal.Left, equal.Right, out column, out value))
                {
                    ColumnEquals(model, parameter, equal.Right, equal.Left, out column, out value);
                }
            }
            Func<T, bool> test = predicate.Compile();
            // Unlike OrmLite, which turns the predicate into a SQL WHERE clause, only a single
            // equality narrows the SQL. For x => x.Name == "a" && x.Age > 3 the body is AndAlso,
            // not Equal, so the whole table is read and the compiled predicate filters it here.
            return Query(db, model, column, value).Cast<T>().Where(test).ToList();
        }

        /// <summary>
        /// True for x.Column == value where value does not depend on x and is not null; gives the
        /// column and the value.
        /// </summary>
        private static bool ColumnEquals(TableModel model, ParameterExpression parameter, Expression side, Expression other,
            out PropertyInfo column, out object value)
        {
            column = null;
            value = null;
            var member = side as MemberExpression;
            if (member == null || member.Expression != parameter || new ParameterFinder(parameter).Finds(other))
            {
                return false;
            }
            PropertyInfo found = model.Columns.FirstOrDefault(c => c.Name == member.Member.Name);
            if (found == null)
            {
                return false;
            }
            value = Expression.Lambda<Func<object>>(Expression.Convert(other, typeof(object))).Compile()();
            if (value == null)
            {
                return false;
            }
            column = found;
            return true;
        }

        private static void LoadReferences(IDbConnection db, object row)
        {
            TableModel model = TableModel.Get(row.GetType());
            object id = model.Id.GetValue(row);
            foreach (PropertyInfo reference in model.References)
            {
                TableModel childModel = TableModel.Get(TableModel.ChildType(reference));
                var children = (System.Collections.IList)Activator.CreateInstance(reference.PropertyType);
                foreach (object child in Query(db, childModel, ParentIdColumn(childModel, model), id))
                {
                    children.Add(child);
                }
                reference.SetValue(row, children);
            }
        }

        private static PropertyInfo ParentIdColumn(TableModel childModel, TableModel parentModel)
        {
            PropertyInfo column = childModel.Columns.FirstOrDefault(c => c.Name == parentModel.Name + "Id");
            if (column == null)
            {
                throw new InvalidOperationException(childModel.Name + " has no " + parentModel.Name + "Id column");
            }
            return column;
        }

        private static bool SaveRow(IDbConnection db, TableModel model, object row)
        {
            if (!model.IsDefaultId(row))
            {
                object id = TableModel.ToDb(model.Id.GetValue(row), model.Id.PropertyType);
                using (IDbCommand command = Command(db, "SELECT COUNT(*) FROM " + TableModel.Quote(model.Name) + " WHERE " + TableModel.Quote("Id") + " = @p0", id))
                {
                    if (Convert.ToInt64(command.ExecuteScalar()) > 0)
                    {
                        Update(db, model, row);
                        return false;
                    }
                }
            }
            Insert(db, model, row);
            return true;
        }

        private static void Insert(IDbConnection db, TableModel model, object row)
        {
            bool newId = model.AutoIncrement && model.IsDefaultId(row);
            List<PropertyInfo> columns = model.Columns.Where(c => !(newId && c == model.Id)).ToList();
            string sql = "INSERT INTO " + TableModel.Quote(model.Name) + " (" + string.Join(", ", columns.Select(c => TableModel.Quote(c.Name)))
                + ") VALUES (" + string.Join(", ", columns.Select((c, i) => "@p" + i)) + ")";
            Execute(db, sql, columns.Select(c => TableModel.ToDb(c.GetValue(row), c.PropertyType)).ToArray());
            if (newId)
            {
                using (IDbCommand command = Command(db, "SELECT last_insert_rowid()"))
                {
                    Type idType = Nullable.GetUnderlyingType(model.Id.PropertyType) ?? model.Id.PropertyType;
                    model.Id.SetValue(row, Convert.ChangeType(command.ExecuteScalar(), idType));
                }
            }
        }

        private static void Update(IDbConnection db, TableModel model, object row)
        {
            List<PropertyInfo> columns = model.Columns.Where(c => c != model.Id).ToList();
            string sql = "UPDATE " + TableModel.Quote(model.Name) + " SET " + string.Join(", ", columns.Select((c, i) => TableModel.Quote(c.Name) + " = @p" + i))
                + " WHERE " + TableModel.Quote("Id") + " = @p" + columns.Count;
            var values = columns.Select(c => TableModel.ToDb(c.GetValue(row), c.PropertyType)).ToList();
            values.Add(TableModel.ToDb(model.Id.GetValue(row), model.Id.PropertyType));
            Execute(db, sql, values.ToArray());
        }

        private static int DeleteById(IDbConnection db, TableModel model, object id)
        {
            return Execute(db, "DELETE FROM " + TableModel.Quote(model.Name) + " WHERE " + TableModel.Quote("Id") + " = @p0",
                TableModel.ToDb(id, model.Id.PropertyType));
        }

        /// <summary>Tells whether an expression uses the predicate's parameter.</summary>
        private sealed class ParameterFinder : ExpressionVisitor
        {
            private readonly ParameterExpression _parameter;
            private bool _found;

            public ParameterFinder(ParameterExpression parameter)
            {
                _parameter = parameter;
            }

            public bool Finds(Expression expression)
            {
                Visit(expression);
                return _found;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                _found |= node == _parameter;
                return node;
            }
        }
    }
}

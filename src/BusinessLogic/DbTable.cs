/*
 * Maps model classes to tables through reflection. A table class derives from DbTable<T, TSelf>,
 * passes itself as TSelf and carries DbTableAttribute. The attribute supplies the database field,
 * the table name and the key columns, and T's writable public properties supply the column list.
 * The query methods and SQL builders use these to build key where clauses, inserts and updates.
 * Load fills models from rows and converts values to the property types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using JDBGeneral;

namespace BusinessLogic
{
    /// <summary>
    /// 表类所在的库(DbHelper 的库名字段)、表名, 以及 GetModel 参数顺序的主键列
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class DbTableAttribute : Attribute
    {
        public string Db, Name;
        /// <summary>
        /// Order matters: GetModel and Delete pair the i-th value with the i-th key column.
        /// </summary>
        public string[] Keys;

        public DbTableAttribute(string db, string name, params string[] keys)
        {
            Db = db;
            Name = name;
            Keys = keys;
        }

        public string FullName
        {
            // Db must name a public static field on DbHelper whose value is a database name. With
            // Db "_FN" and Name "sj_gtb_hqbj", the result is that field's value followed by
            // ".dbo.sj_gtb_hqbj".
            get { return (string)typeof(DbHelper).GetField(Db).GetValue(null) + ".dbo." + Name; }
        }
    }

    /// <summary>
    /// 各表业务类共用: 由模型字段生成查询、新增、修改、删除
    /// </summary>
    public abstract class DbTable<T, TSelf> where T : class, new()
    {
        /// <summary>
        /// Read once per closed generic type. It is null when TSelf has no attribute, but Load does
        /// not use it, so Load still works for such classes.
        /// </summary>
        private static readonly DbTableAttribute Info = typeof(TSelf).GetCustomAttribute<DbTableAttribute>();
        /// <summary>
        /// Only settable public instance properties count as columns, for insert, update and load
        /// alike.
        /// </summary>
        private static readonly PropertyInfo[] Fields = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanWrite).ToArray();

        private static string KeyWhere(IList<object> values)
        {
            // Pairs keys and values by position. Keys (yhid, sjid) with values (u, s) give
            // "yhid=<literal u> and sjid=<literal s>". Fewer values than keys throws, and extra
            // values are ignored.
            return string.Join(" and ", Info.Keys.Select((k, i) => k + "=" + SqlValue.Literal(values[i])));
        }

        private static string KeyWhere(T model)
        {
            // Reads each key property from the model in key order, so the update where clause
            // matches the row being changed.
            return KeyWhere(Info.Keys.Select(k => typeof(T).GetProperty(k).GetValue(model)).ToList());
        }

        public static T GetModel(params string[] keys)
        {
            List<T> list = Load("select * from " + Info.FullName + " where " + KeyWhere(keys));
            // Only the first match is returned, or null when nothing matches.
            return list.Count > 0 ? list[0] : null;
        }

        public static List<T> GetModelFilter(string yhid, string where)
        {
            // The where text is appended after the yhid filter unchanged, so it must be empty or
            // start with something like "and".
            return Load("select * from " + Info.FullName + " where yhid=" + SqlValue.Literal(yhid) + " " + where);
        }

        public static string AddSql(T model)
        {
            // Writes every mapped property, keys and nulls included, in the same order for the
            // column list and the value list.
            return "insert into " + Info.FullName + "(" + string.Join(",", Fields.Select(p => p.Name)) + ") values(" + string.Join(",", Fields.Select(p => SqlValue.Literal(p.GetValue(model)))) + ")";
        }

        public static string UpdateSql(T model)
        {
            // Key columns are left out of the set list and used only in the where clause.
            return "update " + Info.FullName + " set " + string.Join(",", Fields.Where(p => !Info.Keys.Contains(p.Name)).Select(p => p.Name + "=" + SqlValue.Literal(p.GetValue(model)))) + " where " + KeyWhere(model);
        }

        /// <summary>
        /// 已存在则修改, 否则新增
        /// </summary>
        public static string InsertUpdateSqlForValue(T model)
        {
            // Runs a select on the model's key values to choose insert or update. It returns only
            // the SQL and executes nothing.
            return GetModel(Info.Keys.Select(k => Convert.ToString(typeof(T).GetProperty(k).GetValue(model))).ToArray()) == null ? AddSql(model) : UpdateSql(model);
        }

        public static bool Add(T model)
        {
            return DbHelper.ExecuteSql(AddSql(model)) > 0;
        }

        public static bool Update(T model)
        {
            return DbHelper.ExecuteSql(UpdateSql(model)) > 0;
        }

        public static bool Delete(params string[] keys)
        {
            return DbHelper.ExecuteSql("delete from " + Info.FullName + " where " + KeyWhere(keys)) > 0;
        }

        /// <summary>
        /// 按行读出模型
        /// </summary>
        public static List<T> Load(string sql)
        {
            List<T> list = new List<T>();
            DataTable dt = DbHelper.Query(sql).Tables[0];
            foreach (DataRow row in dt.Rows)
            {
                T model = new T();
                foreach (PropertyInfo p in Fields)
                {
                    // A column missing from the result, or holding DBNull, leaves the property at
                    // its default.
                    if (dt.Columns.Contains(p.Name) && row[p.Name] != DBNull.Value)
                    {
                        p.SetValue(model, ToType(row[p.Name], p.PropertyType));
                    }
                }
                list.Add(model);
            }
            return list;
        }

        private static object ToType(object v, Type t)
        {
            // Nullable properties convert to their underlying type. A string value for a DateTime
            // property is parsed with the invariant culture, and every other value goes through
            // Convert.ChangeType.
            t = Nullable.GetUnderlyingType(t) ?? t;
            if (t == typeof(DateTime) && v is string)
            {
                return DateTime.Parse((string)v, CultureInfo.InvariantCulture);
            }
            return Convert.ChangeType(v, t, CultureInfo.InvariantCulture);
        }
    }
}

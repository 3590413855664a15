/*
 * Loads the static data tables from JSON with LitJson and reflection. Instance reads the file on
 * first use. Load walks the fields of StaticData.Data, and NewRow builds each row by giving every
 * Variant column either the converted JSON member or an empty variant. Value turns LitJson nodes
 * into plain CLR values so that Convert can handle them.
 */
using System;
using System.Collections;
using System.IO;
using LitJson;

/// <summary>
/// The static data, loaded once from StaticData.json beside the program: an object of tables,
/// each an array of rows whose members are named as the columns.
/// </summary>
public static class StaticDb
{
    public const string FileName = "StaticData.json";

    private static StaticData.Data s_instance;

    public static StaticData.Data Instance
    {
        get
        {
            // If reading or parsing throws, s_instance stays null and the next access tries again.
            if (s_instance == null)
                s_instance = Load(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, FileName)));
            return s_instance;
        }
    }

    /// <summary>
    /// A new vehicle row whose columns all exist and hold no value yet.
    /// </summary>
    public static StaticData.vehicle InstantiateVehicleRecord
    {
        get { return (StaticData.vehicle)NewRow(typeof(StaticData.vehicle), null); }
    }

    public static StaticData.Data Load(string json)
    {
        var data = new StaticData.Data();
        var root = JsonMapper.ToObject(json);
        foreach (var table in typeof(StaticData.Data).GetFields())
        {
            if (!root.ContainsKey(table.Name))
                continue;

            var rows = (IDictionary)table.GetValue(data);
            var rowType = table.FieldType.GetGenericArguments()[1];
            // Add throws on a repeated id and aborts the whole load; ids are converted to long
            // first, so 7 and 7.0 collide.
            foreach (JsonData row in root[table.Name])
                rows.Add(Convert.ToInt64(Value(row["id"])), NewRow(rowType, row));
        }
        return data;
    }

    private static object NewRow(Type rowType, JsonData json)
    {
        var row = Activator.CreateInstance(rowType);
        foreach (var column in rowType.GetFields())
        {
            var valueType = column.FieldType.GetGenericArguments()[0];
            var variant = Activator.CreateInstance(column.FieldType);
            // The value is converted with invariant culture, so a string "1.5" read into a double
            // column gives 1.5 whatever the machine's locale.
            if (json != null && json.ContainsKey(column.Name) && json[column.Name] != null)
                column.FieldType.GetProperty("Value").SetValue(variant, Convert.ChangeType(Value(json[column.Name]), valueType, System.Globalization.CultureInfo.InvariantCulture));
            column.SetValue(row, variant);
        }
        return row;
    }

    private static object Value(JsonData json)
    {
        // A number that is neither int nor long falls through to the double cast.
        if (json.IsString) return (string)json;
        if (json.IsBoolean) return (bool)json;
        if (json.IsInt) return (int)json;
        if (json.IsLong) return (long)json;
        return (double)json;
    }
}

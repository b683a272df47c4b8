/*
 * Each public query first calls FillTable, which copies a table in from its JSON file only when
 * that file's last write time differs from the one recorded at the previous fill, so repeated
 * reads cost one timestamp check. The connection opens in Awake and stays open for the object's
 * life, which lasts across scene loads; callers reach it through _obj, so Awake must have run
 * before any question is read.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using Microsoft.Data.Sqlite;
using SimpleJSON;

/// <summary>
/// Persistent question database: a SQLite file in persistent storage whose tables fff and q1 to q14
/// are filled from the JSON sets that DocumentClass saves, again whenever a set has been rewritten.
/// </summary>
public class DemoEasySQLiteStaticController : MonoBehaviour
{
	public static DemoEasySQLiteStaticController _obj;
	private SqliteConnection _db;
	/// <summary>
	/// Write time of each table's JSON when it was last copied in; this lives only in memory, so
	/// the first read of a table after launch refills it even when questions.db already holds the
	/// same rows.
	/// </summary>
	private Dictionary<string, System.DateTime> _filledFrom = new Dictionary<string, System.DateTime>();
	private string[] _columns = { "Q", "A", "B", "C", "D", "ANS" };

	public class Item
	{
		public string Q, A, B, C, D, ANS;
	}

	void Awake()
	{
		_obj = this;
		DontDestroyOnLoad(gameObject);
		_db = new SqliteConnection("Data Source=" + Path.Combine(Application.persistentDataPath, "questions.db"));
		_db.Open();
	}

	void FillTable(string table)
	{
		string path = Path.Combine(Application.persistentDataPath, table + ".json");
		System.DateTime written = File.GetLastWriteTimeUtc(path);
		if(_filledFrom.ContainsKey(table) && _filledFrom[table] == written)
			return;
		var rows = JSON.Parse(File.ReadAllText(path));
		// The drop and reinsert share one transaction, so a failure part way leaves it uncommitted
		// and the old rows remain; since _filledFrom is only updated after the commit, the next
		// call tries the file again.
		using(var transaction = _db.BeginTransaction())
		{
			Command("CREATE TABLE IF NOT EXISTS " + table + " (Q TEXT, A TEXT, B TEXT, C TEXT, D TEXT, ANS TEXT)").ExecuteNonQuery();
			Command("DELETE FROM " + table).ExecuteNonQuery();
			for(int i = 0; i < rows.Count; i++)
			{
				var insert = Command("INSERT INTO " + table + " VALUES ($Q, $A, $B, $C, $D, $ANS)");
				foreach(string column in _columns)
					insert.Parameters.AddWithValue("$" + column, rows[i][column].Value);
				insert.ExecuteNonQuery();
			}
			transaction.Commit();
		}
		_filledFrom[table] = written;
	}

	SqliteCommand Command(string sql)
	{
		var command = _db.CreateCommand();
		command.CommandText = sql;
		return command;
	}

	public int TotalQueInTable(string table)
	{
		FillTable(table);
		return System.Convert.ToInt32(Command("SELECT COUNT(*) FROM " + table).ExecuteScalar());
	}

	public Item GetQuestionData(int row, string table)
	{
		FillTable(table);
		// Ordering by rowid gives insertion order, which is the order of the JSON array, so row n
		// is its nth element; for example row 0 of q3 is the first question in q3.json.
		var select = Command("SELECT Q, A, B, C, D, ANS FROM " + table + " ORDER BY rowid LIMIT 1 OFFSET $row");
		select.Parameters.AddWithValue("$row", row);
		using(var reader = select.ExecuteReader())
		{
			reader.Read();
			return new Item { Q = reader.GetString(0), A = reader.GetString(1), B = reader.GetString(2),
				C = reader.GetString(3), D = reader.GetString(4), ANS = reader.GetString(5) };
		}
	}
}

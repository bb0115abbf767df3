/*
 * Maps rows of the records table to Document objects and back, through the SqliteDatabase
 * singleton. On read, name, type and notes go through Decrypt, and on write through Encrypt, with
 * the current MainViewModel FilePath as the second argument. The three row-reading queries select
 * the same twelve columns in the same order, so the ordinal reads in each mapping line up. Flags
 * are stored as "1"/"0" strings and created_at as DateTime ticks. SaveRecord chooses between
 * insert and update by looking the id up first, and ReencryptRecords rewrites the three encrypted
 * columns of every row from one key argument to another.
 */
namespace PasswordManager.Data.Repositories;

#region Dependencies
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using PasswordManager.Services;
using static RenneVan.Cipher;

#endregion

#nullable disable

public class RecordRepository
{
	/// <summary>
	/// Returns only live records directly under the folder: not deleted, not archived and not a
	/// draft. A folder with no such rows gives an empty list.
	/// </summary>
	public static List<Document> GetChildRecords(FolderNode folder)
	{
		string query = "SELECT `id`, `name`, `type`, `parent_id`, `created_at`, `notes`, `version`, `original_id`, `is_deleted`, `is_archive`, `is_draft`, `item_hash` FROM `records` WHERE `parent_id`=@parent_id AND `is_deleted`=@is_deleted AND `is_archive`=@is_archive AND `is_draft`=@is_draft";
		// Each flag is bound as the string "0", matching the "1"/"0" form that InsertRecord and
		// UpdateRecord write.
		NameValueCollection parameters = new()
		{
			{  "@parent_id", folder.Id.ToString() }, 
			{ "@is_deleted", "0" }, 
			{ "@is_archive", "0" }, 
			{ "@is_draft", "0" }
		};
		List<Document> list = new();
		foreach (System.Data.DataRow dataRow in SqliteDatabase.GetInstance().QueryTable(query, parameters).Rows)
		{
			// The ordinals follow the SELECT column order. Column 4 holds ticks, so a stored
			// 630822816000000000 becomes midnight on 1 January 2000. item_hash is read as is,
			// without Decrypt.
			list.Add(new Document {
				Id = DataRowExtensions.GetGuid(dataRow, 0), 
				Name = Decrypt(DataRowExtensions.GetString(dataRow, 1), MainViewModel.GetInstance().FilePath), 
				RecordType = Decrypt(DataRowExtensions.GetString(dataRow, 2), MainViewModel.GetInstance().FilePath), 
				ParentId = DataRowExtensions.GetGuid(dataRow, 3), 
				CreatedAt = new DateTime(DataRowExtensions.GetLong(dataRow, 4)), 
				Notes = Decrypt(DataRowExtensions.GetString(dataRow, 5), MainViewModel.GetInstance().FilePath), 
				Revision = DataRowExtensions.GetInt(dataRow, 6), 
				OriginalId = DataRowExtensions.GetGuid(dataRow, 7), 
				IsDeleted = DataRowExtensions.GetBool(dataRow, 8), 
				IsArchived = DataRowExtensions.GetBool(dataRow, 9), 
				IsDraft = DataRowExtensions.GetBool(dataRow, 10), 
				ItemHash = DataRowExtensions.GetString(dataRow, 11)
			});
		}
		return list;
	}

	/// <summary>
	/// Lists the archived versions of a record, meaning rows whose original_id equals record.OriginalId
	/// and which have is_archive = 1, in ascending order of version. A record with no archived
	/// versions gives an empty list.
	/// </summary>
	internal static List<Document> historyRecords(Document record)
	{
		// The archive flag is bound as "1" here, the reverse of GetChildRecords. Sorting by
		// version gives the oldest revision first.
		string query = "SELECT `id`, `name`, `type`, `parent_id`, `created_at`, `notes`, `version`, `original_id`, `is_deleted`, `is_archive`, `is_draft`, `item_hash` FROM `records` WHERE `original_id`=@original_id AND `is_deleted`=@is_deleted AND `is_archive`=@is_archive AND `is_draft`=@is_draft ORDER BY `version` ASC";
		NameValueCollection parameters = new()
		{
			{  "@original_id", record.OriginalId.ToString() }, 
			{ "@is_deleted", "0" }, 
			{ "@is_archive", "1" }, 
			{ "@is_draft", "0" }
		};
		List<Document> list = new();
		foreach (System.Data.DataRow dataRow in SqliteDatabase.GetInstance().QueryTable(query, parameters).Rows)
		{
			list.Add(new Document {
				Id = DataRowExtensions.GetGuid(dataRow, 0), 
				Name = Decrypt(DataRowExtensions.GetString(dataRow, 1), MainViewModel.GetInstance().FilePath), 
				RecordType = Decrypt(DataRowExtensions.GetString(dataRow, 2), MainViewModel.GetInstance().FilePath), 
				ParentId = DataRowExtensions.GetGuid(dataRow, 3), 
				CreatedAt = new DateTime(DataRowExtensions.GetLong(dataRow, 4)), 
				Notes = Decrypt(DataRowExtensions.GetString(dataRow, 5), MainViewModel.GetInstance().FilePath), 
				Revision = DataRowExtensions.GetInt(dataRow, 6), 
				OriginalId = DataRowExtensions.GetGuid(dataRow, 7), 
				IsDeleted = DataRowExtensions.GetBool(dataRow, 8), 
				IsArchived = DataRowExtensions.GetBool(dataRow, 9), 
				IsDraft = DataRowExtensions.GetBool(dataRow, 10), 
				ItemHash = DataRowExtensions.GetString(dataRow, 11)
			});
		}
		return list;
	}

	/// <summary>
	/// Looks up a single row by primary key. Flags are not filtered, so deleted, archived and draft
	/// rows are returned too.
	/// </summary>
	public static Document GetRecordById(Guid id)
	{
		string query = "SELECT `id`, `name`, `type`, `parent_id`, `created_at`, `notes`, `version`, `original_id`, `is_deleted`, `is_archive`, `is_draft`, `item_hash` FROM `records` WHERE `id`=@id";
		NameValueCollection parameters = new() { { "@id", id.ToString() } };
		System.Data.DataTable dataTable = SqliteDatabase.GetInstance().QueryTable(query, parameters);
		// Only the first row is mapped. An unknown id gives no rows and falls through to null.
		if (0 < dataTable.Rows.Count)
		{
			System.Data.DataRow dataRow = dataTable.Rows[0];
			return new Document {
				Id = DataRowExtensions.GetGuid(dataRow, 0), 
				Name = Decrypt(DataRowExtensions.GetString(dataRow, 1), MainViewModel.GetInstance().FilePath), 
				RecordType = Decrypt(DataRowExtensions.GetString(dataRow, 2), MainViewModel.GetInstance().FilePath), 
				ParentId = DataRowExtensions.GetGuid(dataRow, 3), 
				CreatedAt = new DateTime(DataRowExtensions.GetLong(dataRow, 4)), 
				Notes = Decrypt(DataRowExtensions.GetString(dataRow, 5), MainViewModel.GetInstance().FilePath), 
				Revision = DataRowExtensions.GetInt(dataRow, 6), 
				OriginalId = DataRowExtensions.GetGuid(dataRow, 7), 
				IsDeleted = DataRowExtensions.GetBool(dataRow, 8), 
				IsArchived = DataRowExtensions.GetBool(dataRow, 9), 
				IsDraft = DataRowExtensions.GetBool(dataRow, 10), 
				ItemHash = DataRowExtensions.GetString(dataRow, 11)
			};
		}
		return null;
	}

	/// <summary>
	/// An id that GetRecordById does not find is inserted; any other is updated. Because
	/// GetRecordById ignores the flags, a soft-deleted row with the same id is updated, not
	/// duplicated.
	/// </summary>
	public static void SaveRecord(Document record)
	{
		// This costs one SELECT, with decryption of the found row, before every write.
		if (GetRecordById(record.Id) == null)
		{
			InsertRecord(record);
			return;
		}
		UpdateRecord(record);
	}

	/// <summary>
	/// Reads the parent id from record.Folder, not from ParentId, so Folder must be set before
	/// this is called. The rows read back fill ParentId from parent_id and leave Folder unset.
	/// </summary>
	public static void UpdateRecord(Document record)
	{
		// Every column except id is overwritten, so each field of record must hold its intended
		// value, not just the changed ones.
		string query = "UPDATE `records` SET `name`=@name, `type`=@type, `parent_id`=@parent_id, `created_at`=@created_at, `notes`=@notes, `version`=@version, `original_id`=@original_id, `is_deleted`=@is_deleted, `is_archive`=@is_archive, `is_draft`=@is_draft, `item_hash`=@item_hash WHERE `id`=@id";
		NameValueCollection parameters = new()
		{
			{ "@id", record.Id.ToString() }, 
			{ "@name", Encrypt(record.Name, MainViewModel.GetInstance().FilePath) }, 
			{ "@type", Encrypt(record.RecordType, MainViewModel.GetInstance().FilePath) }, 
			{ "@created_at", record.CreatedAt.Ticks.ToString() }, 
			{ "@parent_id", record.Folder.Id.ToString() }, 
			{ "@notes", Encrypt(record.Notes, MainViewModel.GetInstance().FilePath) }, 
			{ "@version", record.Revision.ToString() }, 
			{ "@original_id", record.OriginalId.ToString() }, 
			{ "@is_deleted", record.IsDeleted ? "1" : "0" }, 
			{ "@is_archive", record.IsArchived ? "1" : "0" }, 
			{ "@is_draft", record.IsDraft ? "1" : "0" }, 
			{ "@item_hash", record.ItemHash }
		};
		SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
	}

	/// <summary>
	/// Writes the same columns as UpdateRecord, in the same encoding, so a row read back maps to
	/// the same Document values. Like UpdateRecord, it takes parent_id from record.Folder.
	/// </summary>
	public static void InsertRecord(Document record)
	{
		string query = "INSERT INTO `records` (`id`, `name`, `type`, `parent_id`, `created_at`, `notes`, `version`, `original_id`, `is_deleted`, `is_archive`, `is_draft`, `item_hash`) VALUES (@id, @name, @type, @parent_id, @created_at, @notes, @version, @original_id, @is_deleted, @is_archive, @is_draft, @item_hash)";
		NameValueCollection parameters = new()
		{
			{ "@id", record.Id.ToString() }, 
			{ "@name", Encrypt(record.Name, MainViewModel.GetInstance().FilePath) }, 
			{ "@type", Encrypt(record.RecordType, MainViewModel.GetInstance().FilePath) }, 
			{ "@created_at", record.CreatedAt.Ticks.ToString() }, 
			{ "@parent_id", record.Folder.Id.ToString() }, 
			{ "@notes", Encrypt(record.Notes, MainViewModel.GetInstance().FilePath) }, 
			{ "@version", record.Revision.ToString() }, 
			{ "@original_id", record.OriginalId.ToString() }, 
			{ "@is_deleted", record.IsDeleted ? "1" : "0" }, 
			{ "@is_archive", record.IsArchived ? "1" : "0" }, 
			{ "@is_draft", record.IsDraft ? "1" : "0" }, 
			{ "@item_hash", record.ItemHash }
		};
		SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
	}

	/// <summary>
	/// This removes the row outright, unlike the is_deleted flag, which only hides it from the
	/// filtered reads. Archived versions sharing its original_id are left in place.
	/// </summary>
	public static void DeleteRecord(Guid id)
	{
		SqliteDatabase.GetInstance().ExecuteSqlWithParameters("DELETE FROM `records` WHERE `id`=@id",
			new NameValueCollection { { "@id", id.ToString() } });
	}

	/// <summary>
	/// Counts every row, whatever its flags, including archived versions and drafts.
	/// </summary>
	public static int CountAllRecords()
	{
		string query = "SELECT COUNT(`id`) AS `cnt` FROM `records`";
		System.Data.DataTable dataTable = SqliteDatabase.GetInstance().QueryTable(query, null);
		// COUNT always yields one row, so the 0 fallback only guards an empty result table.
		if (0 < dataTable.Rows.Count)
		{
			return DataRowExtensions.GetInt(dataTable.Rows[0], 0);
		}
		return 0;
	}

	/// <summary>
	/// Uses the same three flag filters as GetChildRecords, but across all folders.
	/// </summary>
	public static int CountActiveRecords()
	{
		string query = "SELECT COUNT(`id`) AS `cnt` FROM `records` WHERE `is_deleted`=@is_deleted AND `is_archive`=@is_archive AND `is_draft`=@is_draft";
		NameValueCollection parameters = new()
		{
			{ "@is_deleted", "0" }, 
			{ "@is_archive", "0" }, 
			{ "@is_draft", "0" }
		};
		System.Data.DataTable dataTable = SqliteDatabase.GetInstance().QueryTable(query, parameters);
		if (0 < dataTable.Rows.Count)
		{
			return DataRowExtensions.GetInt(dataTable.Rows[0], 0);
		}
		return 0;
	}

	/// <summary>
	/// Each row is decrypted with oldKey and re-encrypted with newKey, in the same argument
	/// position where the other methods pass FilePath. Other columns are untouched.
	/// </summary>
	public static void ReencryptRecords(string oldKey, string newKey)
	{
		string query = "SELECT `id`, `name`, `type`, `notes` FROM `records`";
		NameValueCollection parameters = new();
		// The whole result table is fetched before the loop, so reassigning query inside the loop
		// does not affect the rows being iterated.
		foreach (System.Data.DataRow dataRow in SqliteDatabase.GetInstance().QueryTable(query, parameters).Rows)
		{
			Guid recordId = DataRowExtensions.GetGuid(dataRow, 0);
			string name = Decrypt(DataRowExtensions.GetString(dataRow, 1), oldKey);
			string type = Decrypt(DataRowExtensions.GetString(dataRow, 2), oldKey);
			string notes = Decrypt(DataRowExtensions.GetString(dataRow, 3), oldKey);
			// Rows are written back one at a time by id. If an exception is thrown partway, rows
			// already updated hold text encrypted with newKey while the rest still hold text from
			// oldKey.
			query = "UPDATE `records` SET `name`=@name, `type`=@type, `notes`=@notes WHERE `id`=@id";
			NameValueCollection updateParameters = new() { { "@id", recordId.ToString() } };
			updateParameters.Add("@name", Encrypt(name, newKey));
			updateParameters.Add("@type", Encrypt(type, newKey));
			updateParameters.Add("@notes", Encrypt(notes, newKey));
			SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, updateParameters);
		}
	}
}

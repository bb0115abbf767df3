/*
 * Maps rows of the SQLite `fields` table to Credential objects and back. Every write encrypts
 * `name` and `value` through Cipher, and every read decrypts them, with the current MainViewModel
 * FilePath passed as the key argument. All methods are static and go through the single
 * SqliteDatabase instance, passing values as named parameters. Save looks the record's Id up with
 * GetById to choose between Insert and Update. ReencryptAll rewrites every row's name and value
 * from one key to another.
 */
using RenneVan;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data;
using PasswordManager.Services;
using DataRowExtensions = PasswordManager.Services.DataRowExtensions;

namespace PasswordManager.Data.Repositories
{
	/// <summary>
	/// Репозиторий полей секретов
	/// </summary>
	public class FieldRepository
	{

		/// <summary>
		/// Получение всех полей категории из БД
		/// </summary>
		public static List<Credential> GetByParent(Category category)
		{
			// Columns are read back by position (0 to 5), so their order here must match the
			// indexes used in the initializer below.
			string query = @"SELECT `id`, `name`, `value`, `type`, `template_id`, `is_required` FROM `fields` WHERE `parent_id`=@parent_id";
			NameValueCollection parameters = new NameValueCollection
			{
				 { "@parent_id", category.Id.ToString() }
			};

			List<Credential> list = new List<Credential>();

			// Each returned row becomes one Credential, and no matching rows gives an empty list
			// rather than null.
			foreach(DataRow row in SqliteDatabase.GetInstance().QueryTable(query, parameters).Rows)
			{
				// Title and Value are decrypted, while type, template_id and is_required are
				// stored unencrypted; the passed category object is attached as is rather than
				// loaded from the row.
				list.Add(new Credential
				{
					Id = DataRowExtensions.GetGuid(row, 0),
					Title = Cipher.Decrypt(DataRowExtensions.GetString(row, 1), MainViewModel.GetInstance().FilePath),
					Value = Cipher.Decrypt(DataRowExtensions.GetString(row, 2), MainViewModel.GetInstance().FilePath),

					ContentType = DataRowExtensions.GetString(row, 3),
					SourceId = DataRowExtensions.GetGuid(row, 4),
					IsRequired = DataRowExtensions.GetBool(row, 5),

					Category = category
				});
			}

			return list;
		}



		/// <summary>
		/// Получение поля по его UUID
		/// </summary>
		public static Credential GetById(Category category, Guid id)
		{
			// Only the id filters the query; the category argument is merely attached to the
			// result.
			string query = "SELECT `id`, `name`, `value`, `type`, `template_id`, `is_required` FROM `fields` WHERE `id`=@id";
			NameValueCollection parameters = new NameValueCollection
			{
				 { "@id", id.ToString() }
			};

			DataTable dt = SqliteDatabase.GetInstance().QueryTable(query, parameters);

			// Only the first row is used, and with no match the method returns null, which Save
			// relies on.
			if(dt.Rows.Count > 0)
			{
				DataRow row = dt.Rows[0];
				
				return new Credential 
				{ 
					Id = DataRowExtensions.GetGuid(row, 0),
					Title = Cipher.Decrypt(DataRowExtensions.GetString(row, 1), MainViewModel.GetInstance().FilePath),
					Value = Cipher.Decrypt(DataRowExtensions.GetString(row, 2), MainViewModel.GetInstance().FilePath),

					ContentType = DataRowExtensions.GetString(row, 3),
					SourceId = DataRowExtensions.GetGuid(row, 4),
					IsRequired = DataRowExtensions.GetBool(row, 5),

					Category = category
				};
			}

			return null;
		}


		/// <summary>
		/// Добавление/обновление записи в базе данных
		/// </summary>
		public static void Save(Credential field)
		{
			// A null lookup means no row with this Id exists yet, so the field is inserted;
			// otherwise the existing row is overwritten. Each save therefore costs one extra
			// query.
			if(GetById(field.Category, field.Id) == null) Insert(field);
			else Update(field);
		}





		/// <summary>
		/// Обновление записи в базе данных
		/// </summary>
		public static void Update(Credential field)
		{
			// Every column except id is rewritten, so the stored row is replaced by the object's
			// current state; parent_id comes from CategoryId.
			string query = "UPDATE `fields` SET `name`=@name, `value`=@value, `parent_id`=@parent_id, `type`=@type, `template_id`=@template_id, `is_required`=@is_required WHERE `id`=@id";
			// IsRequired is written as the string "1" or "0", which GetBool reads back at index 5.
			NameValueCollection parameters = new NameValueCollection
			{
				{ "@id", field.Id.ToString() },
				{ "@name", Cipher.Encrypt(field.Title, MainViewModel.GetInstance().FilePath) },
				{ "@value", Cipher.Encrypt(field.Value, MainViewModel.GetInstance().FilePath) },
				{ "@parent_id", field.CategoryId.ToString() },

				{ "@type", field.ContentType },
				{ "@template_id", field.SourceId.ToString() },
				{ "@is_required", field.IsRequired ? "1" : "0" }
			};

			SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
		}



		/// <summary>
		/// Добавление записи в базу данных
		/// </summary>
		public static void Insert(Credential field)
		{
			// Values are encrypted the same way as in Update, so rows written by either method are
			// read back alike.
			string query = "INSERT INTO `fields` (`id`, `name`, `value`, `parent_id`, `type`, `template_id`, `is_required`) VALUES (@id, @name, @value, @parent_id, @type, @template_id, @is_required)";
			NameValueCollection parameters = new NameValueCollection
			{
				{ "@id", field.Id.ToString() },
				{ "@name", Cipher.Encrypt(field.Title, MainViewModel.GetInstance().FilePath) },
				{ "@value", Cipher.Encrypt(field.Value, MainViewModel.GetInstance().FilePath) },
				{ "@parent_id", field.CategoryId.ToString() },

				{ "@type", field.ContentType },
				{ "@template_id", field.SourceId.ToString() },
				{ "@is_required", field.IsRequired ? "1" : "0" }
			};

			SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
		}



		/// <summary>
		/// Удаление записи из базы данных
		/// </summary>
		public static void Delete(Guid id)
		{
			// Removes only the field row with this id; an unknown id affects no rows.
			string query = "DELETE FROM `fields` WHERE `id`=@id";
			NameValueCollection parameters = new NameValueCollection
			{
				 { "@id", id.ToString() }
			};

			SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
		}

		/// <summary>
		/// Получение количества полей в БД
		/// </summary>
		public static int Count()
		{
			string query = "SELECT COUNT(`id`) AS `cnt` FROM `fields`";

			DataTable dt = SqliteDatabase.GetInstance().QueryTable(query, null);

			// COUNT yields one row, so 0 is returned only if the query gives back no row at all.
			if(dt.Rows.Count > 0)
			{
				return DataRowExtensions.GetInt(dt.Rows[0], 0);
			}

			return 0;
		}



		/// <summary>
		/// перешифровывает все поля в базе данных
		/// </summary>
		public static void ReencryptAll(string oldKey, string newKey)
		{
			// All rows are loaded into a DataTable first, and then each one is updated separately,
			// so the loop works from that snapshot.
			string query = "SELECT `id`, `name`, `value`  FROM `fields`";
			var parameters = new NameValueCollection();

			var compiled = SqliteDatabase.GetInstance().QueryTable(query, parameters);


			foreach(DataRow row in compiled.Rows)
			{
				Guid id = DataRowExtensions.GetGuid(row, 0);

				// Both columns are decrypted with oldKey here and re-encrypted with newKey below.
				string name = Cipher.Decrypt(DataRowExtensions.GetString(row, 1), oldKey);
				string value = Cipher.Decrypt(DataRowExtensions.GetString(row, 2), oldKey);


				query = @"UPDATE `fields` SET `name`=@name, `value`=@value WHERE `id`=@id";
				parameters = new NameValueCollection
				{
					 { "@id", id.ToString() },
					 { "@name", Cipher.Encrypt(name, newKey) },
					 { "@value", Cipher.Encrypt(value, newKey) }
				};

				// Rows are rewritten one statement at a time. If a call fails partway, rows
				// already processed are under newKey and the rest remain under oldKey.
				SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
			}
		}
	}
}

/*
 * Stores FolderNode groups in the SQLite `groups` table and links them into a tree through
 * `parent_id`. Each group's name is kept encrypted through Cipher, with the current MainViewModel
 * FilePath passed as the key argument. Reads decrypt the name, writes encrypt it, and every call
 * goes through the single SqliteDatabase instance. Save looks the Id up with GetById to pick
 * Insert or Update. ReencryptAll moves every stored name from one key to another.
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
	/// Репозиторий групп секретов
	/// </summary>
	public class GroupRepository
	{

		/// <summary>
		/// Получение всех дочерних групп из БД
		/// </summary>
		public static List<FolderNode> GetByParent(FolderNode group)
		{
			// Top-level groups are those stored with parent_id equal to Guid.Empty's string form,
			// which is what a null group queries for.
			string query = @"SELECT `id`, `name` FROM `groups` WHERE `parent_id`=@parent_id";
			NameValueCollection parameters = new NameValueCollection
			{
				 { "@parent_id", group == null ? Guid.Empty.ToString() : group.Id.ToString() }
			};

			List<FolderNode> list = new List<FolderNode>();
			// Each child gets the passed group as its Parent (null at top level), so this link
			// comes from the caller's object and is not loaded from the row. No rows gives an
			// empty list.
			foreach(DataRow row in SqliteDatabase.GetInstance().QueryTable(query, parameters).Rows)
			{
				list.Add(new FolderNode
				{
					Id = DataRowExtensions.GetGuid(row, 0),
					Name = Cipher.Decrypt(DataRowExtensions.GetString(row, 1), MainViewModel.GetInstance().FilePath),

					Parent = group,
				});
			}

			return list;
		}



		/// <summary>
		/// Получение группы по его UUID
		/// </summary>
		public static FolderNode GetById(Guid id)
		{
			// Only id and name are selected, so the returned FolderNode has no Parent set even
			// when the stored row has one.
			string query = "SELECT `id`, `name` FROM `groups` WHERE `id`=@id";
			NameValueCollection parameters = new NameValueCollection
			{
				 { "@id", id.ToString() }
			};

			DataTable dt = SqliteDatabase.GetInstance().QueryTable(query, parameters);

			// The first matching row is used; null means no group has this id, which Save uses to
			// choose Insert.
			if(dt.Rows.Count > 0)
			{
				DataRow row = dt.Rows[0];

				return new FolderNode
				{
					Id = DataRowExtensions.GetGuid(row, 0),
					Name = Cipher.Decrypt(DataRowExtensions.GetString(row, 1), MainViewModel.GetInstance().FilePath),
				};
			}

			return null;
		}


		/// <summary>
		/// Добавление/обновление записи в базе данных
		/// </summary>
		public static void Save(FolderNode group)
		{
			// A missing Id leads to Insert, and otherwise to Update; both encrypt the name with
			// the current FilePath.
			if(GetById(group.Id) == null) Insert(group);
			else Update(group);
		}





		/// <summary>
		/// Обновление записи в базе данных
		/// </summary>
		public static void Update(FolderNode group)
		{
			// Both name and parent_id are rewritten, so changing ParentId moves the group under
			// another parent.
			string query = "UPDATE `groups` SET `name`=@name, `parent_id`=@parent_id WHERE `id`=@id";
			NameValueCollection parameters = new NameValueCollection
			{
				{ "@id", group.Id.ToString() },
				{ "@name", Cipher.Encrypt(group.Name, MainViewModel.GetInstance().FilePath) },
				{ "@parent_id", group.ParentId.ToString() }
			};

			SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
		}



		/// <summary>
		/// Добавление записи в базу данных
		/// </summary>
		public static void Insert(FolderNode group)
		{
			// parent_id is taken from ParentId, and a top-level group must store Guid.Empty's
			// string form there for GetByParent(null) to find it.
			string query = "INSERT INTO `groups` (`id`, `name`, `parent_id`) VALUES (@id, @name, @parent_id)";
			NameValueCollection parameters = new NameValueCollection
			{
				{ "@id", group.Id.ToString() },
				{ "@name", Cipher.Encrypt(group.Name, MainViewModel.GetInstance().FilePath) },
				{ "@parent_id", group.ParentId.ToString() }
			};

			SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
		}

		/// <summary>
		/// Удаление записи из базы данных
		/// </summary>
		public static void Delete(Guid id)
		{
			// Only this group's own row is removed; child groups and fields are not touched by
			// this method.
			string query = "DELETE FROM `groups` WHERE `id`=@id";
			NameValueCollection parameters = new NameValueCollection
			{
				 { "@id", id.ToString() }
			};

			SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
		}



		/// <summary>
		/// Получение количества групп в БД
		/// </summary>
		public static int Count()
		{
			string query = "SELECT COUNT(`id`) AS `cnt` FROM `groups`";

			DataTable dt = SqliteDatabase.GetInstance().QueryTable(query, null);

			// COUNT yields one row, so 0 is returned only if the query gives back no row.
			if(dt.Rows.Count > 0)
			{
				return DataRowExtensions.GetInt(dt.Rows[0], 0);
			}

			return 0;
		}



		/// <summary>
		/// перешифровывает все записи в базе данных
		/// </summary>
		public static void ReencryptAll(string oldKey, string newKey)
		{
			string query = "SELECT `id`, `name` FROM `groups`";
			var parameters = new NameValueCollection();

			// All ids and names are read into memory before any update runs.
			var compiled = SqliteDatabase.GetInstance().QueryTable(query, parameters);


			foreach(DataRow row in compiled.Rows)
			{
				Guid id = DataRowExtensions.GetGuid(row, 0);

				// The name is decrypted with oldKey and written back encrypted with newKey, one
				// UPDATE per row. Rows processed before a failure stay under newKey.
				string name = Cipher.Decrypt(DataRowExtensions.GetString(row, 1), oldKey);

				query = "UPDATE `groups` SET `name`=@name WHERE `id`=@id";
				parameters = new NameValueCollection
				{
					 { "@id", id.ToString() },
					 { "@name", Cipher.Encrypt(name, newKey) }
				};

				SqliteDatabase.GetInstance().ExecuteSqlWithParameters(query, parameters);
			}
		}
	}
}

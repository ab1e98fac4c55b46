/*
 * Serves the user contract from a SQLite file. Both operations append their condition to one fixed
 * select and run it through Query, which opens a new connection through Open on every call and
 * maps each row to a TB_zdgl_Users. The first call builds the database from the SQL script, under
 * a lock, so concurrent first calls cannot both run it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Mono.Data.Sqlite;

namespace SilverlightProject.Web
{
    /// <summary>
    /// The customers of App_Data/TB_zdgl_Users.db, made from App_Data/TB_zdgl_Users.sql on first use.
    /// </summary>
    public class SilverlightService : ISilverlightService
    {
        /// <summary>
        /// The text ends in "where ", so every caller must append a condition.
        /// </summary>
        private const string Select = "select UserID, XingM, Phone, XingB, NianL from TB_zdgl_Users where ";
        private static readonly object Creating = new object();

        /// <summary>The rows matching strWhere, a where clause as the client builds it.</summary>
        public List<TB_zdgl_Users> GetUserList(string strWhere)
        {
            return Query(Select + strWhere, null);
        }

        /// <summary>The user of that id, or null.</summary>
        public TB_zdgl_Users GetUserModel(string userID)
        {
            // The id is bound as the @UserID parameter instead of being joined into the text, and
            // only the first matching row is returned.
            List<TB_zdgl_Users> users = Query(Select + "UserID = @UserID", userID);
            return users.Count > 0 ? users[0] : null;
        }

        private static List<TB_zdgl_Users> Query(string sql, string userID)
        {
            var users = new List<TB_zdgl_Users>();
            using (SqliteConnection connection = Open())
            using (var command = new SqliteCommand(sql, connection))
            {
                // Only GetUserModel passes an id, so when userID is null the statement has no
                // parameter to bind.
                if (userID != null) command.Parameters.AddWithValue("@UserID", userID);
                using (SqliteDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // UserID and NianL go through Convert.ToInt32, which throws on a database
                        // null, while "as string" turns a database null in a text column into
                        // null.
                        users.Add(new TB_zdgl_Users
                        {
                            UserID = Convert.ToInt32(reader["UserID"]),
                            XingM = reader["XingM"] as string,
                            Phone = reader["Phone"] as string,
                            XingB = reader["XingB"] as string,
                            NianL = Convert.ToInt32(reader["NianL"])
                        });
                    }
                }
            }
            return users;
        }

        private static SqliteConnection Open()
        {
            string data = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "App_Data");
            string file = Path.Combine(data, "TB_zdgl_Users.db");
            lock (Creating)
            {
                // This is checked before Open because opening a missing SQLite file creates it
                // empty, and this flag is then the only way to tell a fresh file from an existing
                // one.
                bool exists = File.Exists(file);
                var connection = new SqliteConnection("Data Source=" + file);
                connection.Open();
                if (!exists)
                {
                    using (var command = new SqliteCommand(File.ReadAllText(Path.Combine(data, "TB_zdgl_Users.sql")), connection))
                        command.ExecuteNonQuery();
                }
                // The connection is returned open, and Query's using block disposes it.
                return connection;
            }
        }
    }
}

using System;
using System.Collections.ObjectModel;
using System.Data.SQLite;
using System.Diagnostics;
using System.Linq;
using System.Reflection;

namespace GalmeVel
{
    class DBConfig
    {
        private bool connected = false;
        private int database_version = 2;  // latest schema version; upgrades run up to this number
        private String ConnectionString;
        private EventLog eventLog1;

        // define observable collection to store rows from config table (objects contain details of one row in the table)
        private ObservableCollection<configuration> db_configuration = new ObservableCollection<configuration>();

        /// <summary>
        /// Call setEventLog first, because InstallDatabase and UpgradeDatabase write to the event
        /// log and would throw with none set. The connection string must be set before TableExists,
        /// and the cache loaded before UpgradeDatabase, which reads the version from it.
        /// </summary>
        public void Load(string dbPath)
        {
            // load connection string
            ConnectionString = string.Format("Data Source={0}", dbPath);

            // check if config table exists, and create it if required.
            if (!this.TableExists("config")) { InstallDatabase(); }

            // read all records from config table into collection for quick access
            LoadConfiguration();

            // check for db updates
            if(isConnected()) {
                // Only runs once LoadConfiguration has read the config table successfully.
                UpgradeDatabase();
            }
        }

        public void setEventLog(EventLog eventLogObj) { 
            eventLog1 = eventLogObj;
        }

        // check if sql lite database and given table exists
        public bool TableExists(string TableName)
        {
            // Any failure here, including a file that cannot be opened, is reported as false,
            // which makes Load try to install.
            try
            {
                string command = "SELECT name FROM sqlite_master WHERE type='table' AND name= @tableName;";
                using (SQLiteConnection connection = new SQLiteConnection(ConnectionString))
                {
                    connection.Open();
                    using (SQLiteCommand sqliteCommand = new SQLiteCommand(command, connection))
                    {
                        sqliteCommand.Parameters.Add(new SQLiteParameter("@tableName", TableName));
                        sqliteCommand.ExecuteNonQuery();
                        using (SQLiteDataReader r = sqliteCommand.ExecuteReader())
                        {
                            if (r.HasRows)
                            {
                                return true;
                            }
                        }
                    }
                    return false;
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// A fresh install records version 1, not the latest, so the tables added by later upgrades
        /// are created through UpgradeDatabase on first run too.
        /// </summary>
        private bool InstallDatabase()
        {
            eventLog1.WriteEntry("Installing Database");

            using (SQLiteConnection connection = new SQLiteConnection(ConnectionString))
            {
                connection.Open();

                // create "config" table
                string command = "CREATE TABLE config (id INTEGER PRIMARY KEY AUTOINCREMENT, config_name VARCHAR(255), config_value LONGTEXT)";
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(command, connection))
                {
                    sqliteCommand.ExecuteNonQuery();
                }

                // add database version to config
                command = "INSERT INTO config(config_name, config_value) VALUES (@name, @value)";
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(command, connection))
                {
                    sqliteCommand.Parameters.AddWithValue("name", "database_version");
                    sqliteCommand.Parameters.AddWithValue("value", "1");
                    sqliteCommand.ExecuteNonQuery();
                }

                // add tray_display_hostname config option
                command = "INSERT INTO config(config_name, config_value) VALUES (@name, @value)";
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(command, connection))
                {
                    sqliteCommand.Parameters.AddWithValue("name", "tray_display_hostname");
                    sqliteCommand.Parameters.AddWithValue("value", "0");
                    sqliteCommand.ExecuteNonQuery();
                }

                // add tray_display_ip_address config option
                command = "INSERT INTO config(config_name, config_value) VALUES (@name, @value)";
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(command, connection))
                {
                    sqliteCommand.Parameters.AddWithValue("name", "tray_display_ip_address");
                    sqliteCommand.Parameters.AddWithValue("value","0");
                    sqliteCommand.ExecuteNonQuery();
                }
            }

            eventLog1.WriteEntry("Database Installed");
            return true;
        }

        /// <summary>
        /// Must stay public and keep this name pattern, because UpgradeDatabase finds it by
        /// reflection. The version is written only after both tables are created, so a throw leaves
        /// the stored version unchanged.
        /// </summary>
        public bool UpgradeDatabase_2()
        {
            using (SQLiteConnection connection = new SQLiteConnection(ConnectionString))
            {
                connection.Open();

                // create "tasks" table
                string command = @"CREATE TABLE tasks (
                    id INTEGER PRIMARY KEY AUTOINCREMENT, 
                    date_added TEXT, 
                    date_run TEXT,
                    timeout INTEGER,
                    processed INTEGER,
                    success INTEGER,
                    synced INTEGER,
                    result LONGTEXT,
                    task_id INTEGER,
                    arguments LONGTEXT,
                    internal_arguments LONGTEXT,
                    type TEXT,
                    message TEXT
                   )";
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(command, connection))
                {
                    sqliteCommand.ExecuteNonQuery();
                }

                // create "session_tasks" table
                command = @"CREATE TABLE session_tasks (
                    id INTEGER PRIMARY KEY AUTOINCREMENT, 
                    date_added TEXT, 
                    date_run TEXT,
                    session_id INTEGER,                    
                    timeout INTEGER,
                    processed INTEGER,
                    success INTEGER,
                    synced INTEGER,
                    result LONGTEXT,
                    internal_task_id INTEGER,
                    task_id INTEGER,
                    arguments LONGTEXT,
                    internal_arguments LONGTEXT,
                    type TEXT,
                    message TEXT
                   )";
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(command, connection))
                {
                    sqliteCommand.ExecuteNonQuery();
                }
            }
            setConfig("database_version", "2");
            return true;
        }

        private void LoadConfiguration() {

            // Cleared first so a reload replaces the cache instead of adding duplicate rows.
            db_configuration.Clear();
            
            string command = "SELECT * FROM config";

            using (SQLiteConnection connection = new SQLiteConnection(ConnectionString))
            {
                connection.Open();
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(command, connection))
                {
                    using (SQLiteDataReader r = sqliteCommand.ExecuteReader())
                    {
                        while (r.Read())
                        {
                            configuration _configuration = new configuration();
                            _configuration.id = Convert.ToInt32(r["id"]);
                            // Convert.ToString turns a database NULL into an empty string.
                            _configuration.name = r["config_name"] != null ? Convert.ToString(r["config_name"]) : string.Empty;
                            _configuration.value = r["config_value"] != null ? Convert.ToString(r["config_value"]) : string.Empty;
                            db_configuration.Add(_configuration);
                            _configuration = null;
                        }
                        // Set only when the query ran; an exception leaves this false and
                        // propagates to the caller.
                        connected = true;
                    }
                }
            }
        }

        void UpgradeDatabase()
        {
            string db_version = getConfig("database_version");
            eventLog1.WriteEntry("Database Version: " + db_version);

            // Converting an empty or non-numeric stored version throws here.
            int _db_version = Convert.ToInt32(db_version);
            if (database_version > _db_version) {
                eventLog1.WriteEntry("Database Upgrade Required. Current: " + _db_version.ToString() + " To: " + database_version.ToString());
                // Applies each missing step in order, for example stored 1 and latest 2 runs only
                // UpgradeDatabase_2.
                int version = _db_version + 1;
                while (version <= database_version) {
                    try {
                        eventLog1.WriteEntry("Installing Database: " + version.ToString());
                        // GetMethod with no binding flags finds only public methods. A missing
                        // step gives null, so Invoke throws; the error is logged and rethrown, so
                        // no later step runs and Load fails.
                        MethodInfo theMethod = this.GetType().GetMethod("UpgradeDatabase_" + version.ToString()); // dynamically load function
                        theMethod.Invoke(this, null);
                        eventLog1.WriteEntry("Upgrade Complete: " + version.ToString());
                    } catch (Exception e) {
                        eventLog1.WriteEntry("Upgrade Error: " + e.Message);
                        throw;
                    }
                    version++;
                }
                // Reload so the cache matches the table after every step has run.
                LoadConfiguration();
            }
        }

        /// <summary>
        /// Reads the in-memory cache, not the database. No matching row, or more than one row with
        /// the same name, returns an empty string.
        /// </summary>
        public string getConfig(string name) {
            try
            {
                return (from row in db_configuration where row.name == name select row.value).Single();
            }
            catch (Exception) {
                return "";
            }
        }

        /// <summary>
        /// Only updates existing rows, so an unknown name changes nothing and no row is inserted.
        /// It returns true either way.
        /// </summary>
        public bool setConfig(string name, string value) {

            string command = "UPDATE config SET config_value = @config_value WHERE config_name = @config_name";

            using (SQLiteConnection connection = new SQLiteConnection(ConnectionString))
            {
                connection.Open();
                using (SQLiteCommand sqliteCommand = new SQLiteCommand(command, connection))
                {
                    sqliteCommand.Parameters.AddWithValue("config_name", name);
                    sqliteCommand.Parameters.AddWithValue("config_value", value);
                    sqliteCommand.ExecuteNonQuery();
                }
            }

            // Refresh the cache so getConfig sees the new value.
            LoadConfiguration();
            return true;
        }

        public bool isConnected() {
            return connected;
        }
    }
}

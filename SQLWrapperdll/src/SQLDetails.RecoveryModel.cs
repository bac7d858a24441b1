using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace SQLWrapperdll
{
    public partial class SQLDetails
    {
        /// <summary>
        /// Databases of the server that use the simple recovery model (they have no log to back
        /// up); an empty list when the server cannot be reached.
        /// </summary>
        public List<string> Getsimplerecoverymodel(string servername, string username, string password)
        {
            List<string> databases = new List<string>();
            try
            {
                SqlConnectionStringBuilder builder = new SqlConnectionStringBuilder { DataSource = servername };
                if (!string.IsNullOrEmpty(username) && !string.IsNullOrEmpty(password))
                {
                    builder.UserID = username;
                    builder.Password = password;
                }
                else
                {
                    builder.IntegratedSecurity = true;
                }
                using (SqlConnection connection = new SqlConnection(builder.ConnectionString))
                using (SqlCommand command = new SqlCommand("SELECT name FROM sys.databases WHERE recovery_model_desc = 'SIMPLE' ORDER BY name", connection))
                {
                    connection.Open();
                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                            databases.Add(reader.GetString(0));
                    }
                }
            }
            catch (Exception ex)
            {
                writetrace("Error in Getsimplerecoverymodel" + ex.ToString(), sApploc);
            }
            return databases;
        }
    }
}

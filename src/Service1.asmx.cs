/*
 * Serves a grades store through ASMX web methods, callable over SOAP and, because of the
 * ScriptService attribute, from script. Each data method reads the "webfco" connection string and
 * opens its own MySQL connection. It then runs one parameterized statement against the notas table
 * and closes the connection, so calls share no state. getNota and listaDeNotas return text, which
 * is empty when nothing matches or a step throws, while grabaNota and actualizarNota report
 * success as a bool. HelloWorld, Sumar and parametros never touch the database.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Services;
using System.Web.Script.Serialization;
using System.Configuration;

using System.Net.NetworkInformation;

using MySql.Data.MySqlClient;
using System.Data;



namespace Service
{
    [System.Web.Services.WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Script.Services.ScriptService]
     [System.Web.Services.WebService(Namespace = "http://grades.example/")]
    public class Service1 : System.Web.Services.WebService
    {
        [WebMethod]
        public string HelloWorld()
        {
            return "Hello World";
        }

        /// <summary>
        /// Looks up the grade one student (dni) has for one task (tarea) and returns it as text,
        /// taking only the first row when several match.
        /// </summary>
        [WebMethod]
        public String getNota(string tarea, string dni)
        {
            String connectionString = ConfigurationManager.ConnectionStrings["webfco"].ConnectionString;
            // This stays empty when no row matches or any step in the try throws, so an empty
            // result covers both cases.
            string nota = "";
            try
            {
                // Prepara la conexión
                using MySqlConnection myConnection = new MySqlConnection(connectionString);
                myConnection.Open();
                // Sentencia SQL
                string myInsertQuery;
                    myInsertQuery = "select nota from notas where dni = @dni and tarea = @tarea;";

                // Data Adapter
                MySqlDataAdapter adapter = new MySqlDataAdapter(myInsertQuery, myConnection);
                // A null argument is sent as an empty string, so a null dni matches only rows
                // whose dni is empty.
                adapter.SelectCommand.Parameters.AddWithValue("@dni", dni ?? "");
                adapter.SelectCommand.Parameters.AddWithValue("@tarea", tarea ?? "");
                DataSet miDataSet = new DataSet();
                // Fill runs the query and copies the rows into a table named "tablas", and the
                // check below reads that table by the same name.
                adapter.Fill(miDataSet, "tablas");

                // Cierra la conexión
                myConnection.Close();


                // Mostramos los datos
                if (miDataSet.Tables["tablas"].Rows.Count > 0)
                    nota = miDataSet.Tables["tablas"].Rows[0][0].ToString();

            }
            catch (Exception ex) { }

            // Devolvemos la nota
            return nota;
        }
        [WebMethod]
        public double Sumar(double Valor1, double Valor2)
        {
            // This is a plain IEEE double sum, so 0.1 and 0.2 give 0.30000000000000004 rather than
            // exactly 0.3.
            return Valor1 + Valor2;
        }

        [WebMethod]
        public string parametros(string p)
        {
            // Returns the argument unchanged.
            return p;
        }

        [WebMethod]
        public bool grabaNota(string tarea,string dni,double nota)  
        {

            // Empty task or dni text and grades outside 0 to 10 inclusive are rejected before any
            // connection opens; for example, 10 passes and 10.5 returns false.
            if (tarea.Equals("") || dni.Equals("") || nota < 0 || nota > 10)
                return false;

            String connectionString = ConfigurationManager.ConnectionStrings["webfco"].ConnectionString;
            try
            {
                                // Prepara la conexión
                using MySqlConnection myConnection = new MySqlConnection(connectionString);
                myConnection.Open();

                // Prepara la sentencia SQL
                MySqlCommand myCommand = new MySqlCommand("INSERT INTO NOTAS ( tarea, dni, nota ) VALUES ( @tarea, @dni, @nota );");
                myCommand.Parameters.AddWithValue("@tarea", tarea);
                myCommand.Parameters.AddWithValue("@dni", dni);
                myCommand.Parameters.AddWithValue("@nota", nota);
                // The command was built without a connection, and ExecuteNonQuery needs this
                // assignment before it can run.
                myCommand.Connection = myConnection;
                // Any exception from opening the connection or executing the insert goes to the
                // catch, which returns false.
                myCommand.ExecuteNonQuery();
                // Cierra la conexión
                myConnection.Close();
            }
            catch (Exception ex) { return false;}
                
            // Devolvemos los datos insertados correctamente
            return true;
        }


        /// <summary>
        /// Sets the grade of the rows matching both dni and tarea, and writes tarea back with the
        /// value it already had, since it is also part of the filter.
        /// </summary>
        [WebMethod]
        public bool actualizarNota(string tarea, string dni, string nota)
        {

            String connectionString = ConfigurationManager.ConnectionStrings["webfco"].ConnectionString;
            try
            {
                // Prepara la conexión
                using MySqlConnection myConnection = new MySqlConnection(connectionString);
                myConnection.Open();

                // Prepara la sentencia SQL
                MySqlCommand myCommand = new MySqlCommand("UPDATE NOTAS SET tarea = @tarea, nota = @nota where dni = @dni and tarea = @tarea;");
                myCommand.Parameters.AddWithValue("@tarea", tarea ?? "");
                myCommand.Parameters.AddWithValue("@nota", nota ?? "");
                myCommand.Parameters.AddWithValue("@dni", dni ?? "");
                myCommand.Connection = myConnection;
                // The affected-row count is not checked, so the method returns true even when no
                // row matched.
                myCommand.ExecuteNonQuery();
                // Cierra la conexión
                myConnection.Close();
            }
            catch (Exception ex) { return false; }

            // Devolvemos los datos insertados correctamente
            return true;
        }

        /// <summary>
        /// Builds one &lt;alumno&gt; fragment per row of notas and concatenates them without an
        /// enclosing root element.
        /// </summary>
        [WebMethod]
        public string listaDeNotas()
        {
            String connectionString = ConfigurationManager.ConnectionStrings["webfco"].ConnectionString;
            string resultado = "";
            int numfilas = 0;
            try
            {
                // Prepara la conexión
                using MySqlConnection myConnection = new MySqlConnection(connectionString);
                myConnection.Open();
                // Sentencia SQL
                string myInsertQuery;
                myInsertQuery = "select tarea,dni,nota from notas;";

                // Data Adapter
                MySqlDataAdapter adapter = new MySqlDataAdapter(myInsertQuery, myConnection);
                DataSet miDataSet = new DataSet();
                adapter.Fill(miDataSet, "tablas");

                // Cierra la conexión
                myConnection.Close();

                // Mostramos los datos
                numfilas = miDataSet.Tables["tablas"].Rows.Count;
                // For example, a row (T1, 123A, 7.5) adds
                // <alumno><tarea>T1</tarea><dni>123A</dni><nota>7.5</nota></alumno>, and the
                // grade's text follows the server's current culture.
                for (int i = 0; i < numfilas; i++)
                {
                    resultado = resultado + "<alumno>";
                    // SecurityElement.Escape turns <, >, &, quotes and apostrophes into entities,
                    // so task and dni text cannot alter the surrounding tags.
                    resultado = resultado + "<tarea>" + System.Security.SecurityElement.Escape(miDataSet.Tables["tablas"].Rows[i][0].ToString()) + "</tarea>";
                    resultado = resultado + "<dni>" + System.Security.SecurityElement.Escape(miDataSet.Tables["tablas"].Rows[i][1].ToString()) + "</dni>";
                    resultado = resultado + "<nota>" + miDataSet.Tables["tablas"].Rows[i][2].ToString() + "</nota>";
                    resultado = resultado + "</alumno>";
                }
            }
            catch (Exception ex) { }

            // Devolvemos el resultado
            return resultado;
        }
    }
}

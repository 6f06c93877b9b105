/*
 * Keeps the access-control data in one password-protected SQLite file under the user's roaming
 * application-data folder, and exposes each read and write as a static method over one shared
 * connection. IniciarBaseDatos must run first: it creates the file and schema on first start, or
 * else opens the existing file and falls back to a .tmp copy when opening fails. Sites
 * (Instalacion) hold accesses (Acceso), and accesses hold devices (Dispositivos): type 1 has a
 * JaltaRia row and type 0 a NorrivanKard row. Devices hold slots (Posicion), and a slot may hold
 * one key (Llaves) owned by a user (Usuarios). Insert methods return the new id through
 * last_insert_rowid(), most update and delete methods turn any exception into false, and callers
 * can group several steps with beginTransaction, then endTransaction or rollbackTransaction.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using BrileTro;
using Microsoft.Win32;

namespace BaseDeDatos
{
    using JaltaRia = BrileTro.JaltaRia;

    /// <summary>
    /// Static data-access class with no instance state. All methods share m_dbConnection, so calls
    /// are not independent: a transaction begun by one call spans every later call until it is
    /// ended or rolled back.
    /// </summary>
    class SQLClass
    {

        /// <summary>
        /// The one connection used by every method. IniciarBaseDatos assigns and opens it. The two
        /// copy methods replace it with a connection they close, and closeDB closes it, so after
        /// any of these the other methods have no open connection until it is opened again.
        /// </summary>
        public static SQLiteConnection m_dbConnection;

        /// <summary>
        /// Chooses a path by the file's existence alone. A missing file gets a fresh database and
        /// the full schema, while an existing file is only opened, so the CREATE TABLE statements
        /// never reach a database that already exists and a column added to them appears only in
        /// newly created files.
        /// </summary>
        public static void IniciarBaseDatos()
        {
            // The user's roaming application-data folder; the database, its .tmp copy and their
            // folder are all built under it.
            string folderBD = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // For example, this resolves to %APPDATA%\Norrivan Access Control\BaseDeDatos.sqlite.
            string dataBase = folderBD + Path.DirectorySeparatorChar + "Norrivan Access Control" + Path.DirectorySeparatorChar + "BaseDeDatos.sqlite";
            // Recovery copy, used only when opening the main file fails in the else branch.
            string dataBaseTmp = folderBD + Path.DirectorySeparatorChar + "Norrivan Access Control" + Path.DirectorySeparatorChar + "BaseDeDatos.sqlite.tmp";
            string folder = folderBD + Path.DirectorySeparatorChar + "Norrivan Access Control";
            if (!File.Exists(dataBase))
            {
                // CreateDirectory does nothing when the folder already exists, so it matters only
                // when both the file and its folder are absent.
                System.IO.Directory.CreateDirectory(folder);
                // CreateFile writes an empty file, which the connection below then opens.
                SQLiteConnection.CreateFile(dataBase);
                // Page Size is given only here; the file keeps that page size, and the open in the
                // else branch does not pass it.
                m_dbConnection = new SQLiteConnection("Data Source=" + dataBase + ";Version=3;Page Size=1024;");
                m_dbConnection.Open();
                // The password is set on the empty database before any table exists, so every
                // later open must supply the same password, as the else branch and the copy
                // methods do.
                m_dbConnection.ChangePassword("CLAVE_BD_PLACEHOLDER");
                // Root of the hierarchy. fechaCreacion has no default; the insert methods fill it
                // with the local time.
                new SQLiteCommand("CREATE TABLE IF NOT EXISTS Instalacion ( idInstalacion INTEGER PRIMARY KEY AUTOINCREMENT, Nombre VARCHAR(45) NOT NULL, Direccion VARCHAR(45) NOT NULL, Informacion VARCHAR(45) NULL, fechaCreacion DATE NULL);", m_dbConnection).ExecuteNonQuery();
                new SQLiteCommand("CREATE TABLE IF NOT EXISTS Acceso (idAcceso INTEGER PRIMARY KEY AUTOINCREMENT,Nombre VARCHAR(45) NOT NULL, Instalacion_idInstalacion INT NOT NULL,fechaCreacion DATE NULL, CONSTRAINT fk_Acceso_Instalacion1 FOREIGN KEY (Instalacion_idInstalacion)  REFERENCES Instalacion (idInstalacion) ON DELETE NO ACTION ON UPDATE NO ACTION)", m_dbConnection).ExecuteNonQuery();
                // tipoDispositivo selects the detail table: 1 pairs with a JaltaRia row and 0 with
                // a NorrivanKard row. insertarJaltaRia and insertarNorrivanKard write these
                // values, and getAccesosManager, getAccesosKard and getPosicionVaciaAcceso filter
                // on them.
                new SQLiteCommand("CREATE TABLE IF NOT EXISTS Dispositivos (idDispositivos INTEGER PRIMARY KEY AUTOINCREMENT, nombre VARCHAR(45) NOT NULL, numeroSerie INT NOT NULL, numeroUsuarios INT NOT NULL, tipoDispositivo INT NOT NULL, Acceso_idAcceso INT NOT NULL, modeloDispositivo VARCHAR(20) NULL, CONSTRAINT fk_Dispositivos_Acceso1 FOREIGN KEY(Acceso_idAcceso) REFERENCES Acceso(idAcceso)   ON DELETE NO ACTION   ON UPDATE NO ACTION);", m_dbConnection).ExecuteNonQuery();
                // Detail tables have no key of their own; a row is tied to its device only through
                // Dispositivos_idDispositivos, which the insert methods set to the device id they
                // have just created.
                new SQLiteCommand("CREATE TABLE IF NOT EXISTS JaltaRia ( Dispositivos_idDispositivos INT NOT NULL, canalRadio INT NOT NULL, canal1 INT NULL, canal2 INT NULL, canal3 INT NULL, canal4 INT NULL, tiempoApertura INT NULL, claveUsuario INT NULL, CONSTRAINT fk_JaltaRia_Dispositivos1   FOREIGN KEY (Dispositivos_idDispositivos)   REFERENCES Dispositivos (idDispositivos)   ON DELETE NO ACTION   ON UPDATE NO ACTION);", m_dbConnection).ExecuteNonQuery();
                new SQLiteCommand("CREATE TABLE IF NOT EXISTS NorrivanKard ( Dispositivos_idDispositivos INT NOT NULL, claveLector INT NULL, tiempoApertura INT NULL, claveUsuario INT NULL, CONSTRAINT fk_NorrivanKard_Dispositivos1   FOREIGN KEY (Dispositivos_idDispositivos)   REFERENCES Dispositivos (idDispositivos)   ON DELETE NO ACTION   ON UPDATE NO ACTION);", m_dbConnection).ExecuteNonQuery();
                new SQLiteCommand("CREATE TABLE IF NOT EXISTS Usuarios ( idUsuarios INTEGER PRIMARY KEY AUTOINCREMENT, Nombre VARCHAR(45) NULL, Apellidos VARCHAR(45) NULL, DNI VARCHAR(12) NULL, Direccion VARCHAR(45) NULL, Telefono VARCHAR(12) NULL, EMAIL VARCHAR(45) NULL, fechaAlta DATE NULL);", m_dbConnection).ExecuteNonQuery();
                new SQLiteCommand("CREATE TABLE IF NOT EXISTS Llaves ( idContenedor INTEGER PRIMARY KEY AUTOINCREMENT, identificadorNorrivan INT NULL, nombre VARCHAR(45) NULL, Tipo INT NULL, Usuarios_idUsuarios INT NOT NULL, fechaProgramacion DATE NULL, programado TINYINT NULL, CONSTRAINT fk_Llaves_Usuarios1   FOREIGN KEY (Usuarios_idUsuarios)   REFERENCES Usuarios (idUsuarios)   ON DELETE NO ACTION   ON UPDATE NO ACTION);", m_dbConnection).ExecuteNonQuery();
                // reposicion starts at 0 in insertarPosicion, and slots at 15 or more are never
                // offered by getPosicionVaciaAcceso. espacioOcupado stays at its -1 default until
                // updatePosicionEspacioOcupado sets it.
                new SQLiteCommand("CREATE TABLE IF NOT EXISTS Posicion ( idPosicion INTEGER PRIMARY KEY AUTOINCREMENT, numeroSerie INT NULL, reposicion INT NULL, Dispositivos_idDispositivos INT NOT NULL, Llaves_idContenedor INT NULL, fechaCreacion DATETIME NULL, espacioOcupado INT DEFAULT -1 NOT NULL,  CONSTRAINT fk_Posicion_Dispositivos1   FOREIGN KEY (Dispositivos_idDispositivos)   REFERENCES Dispositivos (idDispositivos)   ON DELETE NO ACTION   ON UPDATE NO ACTION, CONSTRAINT fk_Posicion_Llaves1   FOREIGN KEY (Llaves_idContenedor)   REFERENCES Llaves (idContenedor)   ON DELETE NO ACTION   ON UPDATE NO ACTION);", m_dbConnection).ExecuteNonQuery();
                // Link table between sites and users with no key or unique constraint.
                // asignarUsuarioInstalacion checks for an existing pair before inserting, and
                // returns SQLite's implicit rowid for the row.
                new SQLiteCommand("CREATE TABLE IF NOT EXISTS IntalacionUsuarios ( idInstalacion INTEGER, idUsuarios INTEGER);", m_dbConnection).ExecuteNonQuery();
            }
            else
            {
                 // The existing file is opened with the same password that was set when it was
                 // created.
                 m_dbConnection = new SQLiteConnection("Data Source=" + dataBase + ";Version=3;Password=CLAVE_BD_PLACEHOLDER");
                try
                {
                    // Any exception from Open, whatever its cause, sends control to the recovery
                    // branch.
                    m_dbConnection.Open();
                }
                catch (Exception )
                {
                    // Overwrites the main file with the .tmp copy. This branch has no catch of its
                    // own, so a missing .tmp file or a second failing Open propagates to the
                    // caller.
                    File.Copy(dataBaseTmp, dataBase, true);
                    // A new connection object is built for the restored file, replacing the one
                    // whose Open failed.
                    m_dbConnection = new SQLiteConnection("Data Source=" + dataBase + ";Version=3;Password=CLAVE_BD_PLACEHOLDER");
                    m_dbConnection.Open();
                }
            }

        }

        /// <summary>
        /// Removes the password, copies the now-unencrypted file to the desktop, then sets the
        /// password again, also when the copy throws.
        /// </summary>
        public static void cambiarContraseñaBDYcopiar()
        {

            
            // The path is rebuilt here the same way as in IniciarBaseDatos, so a change to the
            // location must be made in all three methods.
            string folderBD = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
         
            string dataBase = folderBD + Path.DirectorySeparatorChar + "Norrivan Access Control" + Path.DirectorySeparatorChar + "BaseDeDatos.sqlite";

            // Opens a fresh connection with the current password and assigns it to the shared
            // field.
            m_dbConnection = new SQLiteConnection("Data Source=" + dataBase + ";Version=3;Password=CLAVE_BD_PLACEHOLDER");
            m_dbConnection.Open();
            // An empty password removes the encryption, so the file on disk can be read without a
            // password until the finally block restores it.
            m_dbConnection.ChangePassword("");
            // The connection is closed before the copy, so the file is copied while no connection
            // is using it.
            m_dbConnection.Close();


            // The copy goes to the current user's desktop; because the third argument of File.Copy
            // is true, an existing file with the same name is overwritten.
            string desktop = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

            try
            {
                File.Copy(dataBase, desktop + "\\CopiaSeguridadSinClave.sqlite", true);
            }
            finally
            {
                // Opens without a password, since the file is unencrypted at this point, and sets
                // the password again. This runs whether or not the copy succeeded, but an
                // exception from the copy still reaches the caller afterwards.
                m_dbConnection = new SQLiteConnection("Data Source=" + dataBase + ";Version=3;");
                m_dbConnection.Open();
                m_dbConnection.ChangePassword("CLAVE_BD_PLACEHOLDER");
                // m_dbConnection is left closed when the method returns.
                m_dbConnection.Close();
            }




        }

        /// <summary>
        /// Runs the same steps as cambiarContraseñaBDYcopiar: it decrypts, copies to the same
        /// desktop file name, encrypts again and leaves m_dbConnection closed.
        /// </summary>
        public static void cambiarContraseñaBDYcopiarBack()
        {


            string folderBD = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);

            string dataBase = folderBD + Path.DirectorySeparatorChar + "Norrivan Access Control" + Path.DirectorySeparatorChar + "BaseDeDatos.sqlite";

            m_dbConnection = new SQLiteConnection("Data Source=" + dataBase + ";Version=3;Password=CLAVE_BD_PLACEHOLDER");
            m_dbConnection.Open();
            m_dbConnection.ChangePassword("");
            m_dbConnection.Close();


            string desktop = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Desktop);

            try
            {
                File.Copy(dataBase, desktop + "\\CopiaSeguridadSinClave.sqlite", true);
            }
            finally
            {
                // Reopened without a password because the ChangePassword("") call above left the
                // file unencrypted.
                m_dbConnection = new SQLiteConnection("Data Source=" + dataBase + ";Version=3;");
                m_dbConnection.Open();
                m_dbConnection.ChangePassword("CLAVE_BD_PLACEHOLDER");
                m_dbConnection.Close();
            }


        }

    




        /// <summary>
        /// Nombre and Direccion are NOT NULL, so null arguments are stored as empty strings instead
        /// of failing the insert. Returns the new idInstalacion.
        /// </summary>
        public static int insertarInstalacion(string nombre, string direccion, string informacion)
        {
            // datetime(CURRENT_TIMESTAMP, 'localtime') stores the creation time as local-time text
            // of the form YYYY-MM-DD HH:MM:SS.
            SQLiteCommand comando = new SQLiteCommand("INSERT INTO instalacion (Nombre,Direccion,Informacion,fechaCreacion) values (@nombre, @direccion, @informacion, datetime(CURRENT_TIMESTAMP, 'localtime'));", m_dbConnection);
            comando.Parameters.AddWithValue("@nombre", nombre ?? "");
            comando.Parameters.AddWithValue("@direccion", direccion ?? "");
            comando.Parameters.AddWithValue("@informacion", informacion ?? "");
            comando.ExecuteNonQuery();

            // last_insert_rowid() is kept per connection, so it reports this insert because every
            // method shares m_dbConnection. For a table with an INTEGER PRIMARY KEY, the rowid is
            // that key.
            DbDataReader myReader = new SQLiteCommand("SELECT last_insert_rowid();", m_dbConnection).ExecuteReader();
            myReader.Read();
            return myReader.GetInt32(0);

        }

        /// <summary>
        /// Returns true whenever the statement runs, even if no row has this id, and false only
        /// when an exception is thrown. The int id is concatenated into the SQL, while the text
        /// values go through parameters.
        /// </summary>
        public static Boolean updateInstalacion (int idInstalacion, string nombre, string direccion, string informacion )
        {

            try
            {
                SQLiteCommand comando = new SQLiteCommand("UPDATE instalacion SET Nombre = @nombre, Direccion = @direccion , Informacion=@informacion WHERE idInstalacion= " + idInstalacion.ToString() + ";", m_dbConnection);
                comando.Parameters.AddWithValue("@nombre", nombre ?? "");
                comando.Parameters.AddWithValue("@direccion", direccion ?? "");
                comando.Parameters.AddWithValue("@informacion", informacion ?? "");
                comando.ExecuteNonQuery();
                return true;
            }
            catch  {
                
                return false;
            }
        }


        /// <summary>
        /// Renames a key and moves it to another user in one statement; the user id is not checked
        /// against Usuarios.
        /// </summary>
        public static Boolean modificarLlave ( int idLlave, string nombre ,int usuario  )
        {
            try
            {
                SQLiteCommand comando = new SQLiteCommand("UPDATE Llaves SET nombre = @nombre, Usuarios_idUsuarios = " + usuario.ToString() + " WHERE idContenedor=" + idLlave.ToString() + ";", m_dbConnection);
                comando.Parameters.AddWithValue("@nombre", nombre ?? "");
                comando.ExecuteNonQuery();
                return true;
            }
            catch
            {

                return false; 
            }

        }

        /// <summary>
        /// Runs the same statement as updateAcceso, with the arguments in the other order.
        /// </summary>
        public static Boolean modificarAcceso (int idAcceso, string nombre)
        {
            try
            {
                SQLiteCommand comando = new SQLiteCommand("UPDATE Acceso SET Nombre = @nombre WHERE idAcceso=" + idAcceso.ToString() + ";", m_dbConnection);
                comando.Parameters.AddWithValue("@nombre", nombre ?? "");
                comando.ExecuteNonQuery();
                return true;

            } catch
            {
                return false;
            }

        }


        /// <summary>
        /// Frees every slot the key holds before deleting the key, so no Posicion row keeps
        /// pointing at a removed idContenedor.
        /// </summary>
        public static Boolean eliminarLlave (int idLlave )
        {
            try
            {
                // Each freed slot's reposicion goes up by one; for example, a slot at 14 becomes
                // 15 and getPosicionVaciaAcceso then skips it. The two statements do not form a
                // transaction here, so if the DELETE throws, the slots stay freed unless the
                // caller began a transaction.
                new SQLiteCommand("UPDATE Posicion SET Llaves_idContenedor=null, reposicion=reposicion+1 WHERE Llaves_idContenedor = " + idLlave.ToString(), m_dbConnection).ExecuteNonQuery();
                new SQLiteCommand ("DELETE FROM Llaves WHERE idContenedor=" + idLlave .ToString (), m_dbConnection).ExecuteNonQuery ();
                return true;
            } catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes only the Usuarios row; keys whose Usuarios_idUsuarios points at this user and
        /// the user's IntalacionUsuarios links are left unchanged.
        /// </summary>
        public static Boolean eliminarUsuario(int idUsuario)
        {
            try 
            
            {
                new SQLiteCommand("DELETE FROM Usuarios WHERE idUsuarios=" + idUsuario.ToString(), m_dbConnection).ExecuteNonQuery();

                return true;
            }
            catch 
            {
                
                return false;
            }
        
        }
    

        public static Boolean updateInstalacion ( string alias, string direccion, string informacion ,int id)
        {

            try
            {
                SQLiteCommand comando = new SQLiteCommand("UPDATE instalacion SET Nombre = @alias, Direccion = @direccion, Informacion = @informacion WHERE idInstalacion =" + id.ToString() + ";", m_dbConnection);
                comando.Parameters.AddWithValue("@alias", alias ?? "");
                comando.Parameters.AddWithValue("@direccion", direccion ?? "");
                comando.Parameters.AddWithValue("@informacion", informacion ?? "");
                comando.ExecuteNonQuery();
                return true;
            } catch
            {
                return false;
            }


        }

        /// <summary>
        /// Returns 0 when no key has this id, and -1 when the key exists but identificadorNorrivan
        /// is still NULL, because GetInt32 throws on NULL.
        /// </summary>
        public static int getidentificadorNorrivanTarjeta( int idContenedor)
        {

            int idNorrivan = 0;
            SQLiteDataReader reader = new SQLiteCommand("select identificadorNorrivan from Llaves where idContenedor =" + idContenedor.ToString(), m_dbConnection).ExecuteReader();

            try
            {
                if (reader.HasRows)
                {
                    reader.Read();


                    idNorrivan = reader.GetInt32(0);
                }
            }
            catch
            {
                idNorrivan = -1;
            }
            return idNorrivan;

        }



        /// <summary>
        /// Creates an access under site idInstalcion and returns the new idAcceso; the site id is
        /// not checked.
        /// </summary>
        public static int insertarAcceso(string nombre, int idInstalcion)
        {
            SQLiteCommand comando = new SQLiteCommand("INSERT INTO Acceso (Nombre, Instalacion_idInstalacion, fechaCreacion) values (@nombre, " + idInstalcion.ToString() + ", datetime(CURRENT_TIMESTAMP, 'localtime'));", m_dbConnection);
            comando.Parameters.AddWithValue("@nombre", nombre ?? "");
            comando.ExecuteNonQuery();
            DbDataReader myReader = new SQLiteCommand("SELECT last_insert_rowid();", m_dbConnection).ExecuteReader();
            myReader.Read();
            return myReader.GetInt32(0);
        }

        /// <summary>
        /// Returns true whenever the UPDATE runs, including when idAcceso matches no row.
        /// </summary>
        public static Boolean updateAcceso(string nombre, int idAcceso)
        {

            try
            {
                SQLiteCommand comando = new SQLiteCommand("UPDATE Acceso SET Nombre = @nombre " + "WHERE idAcceso =" + idAcceso.ToString() + ";", m_dbConnection);
                comando.Parameters.AddWithValue("@nombre", nombre ?? "");
                comando.ExecuteNonQuery();
                return true;
            }
            catch
            {
                return false;
            }


        }


        /// <summary>
        /// Writes the Dispositivos row with tipoDispositivo 1, then the JaltaRia row that
        /// reuses its id. Returns the device id.
        /// </summary>
        public static int insertarJaltaRia (string Nombre, int numeroSerie, int numeroUsuarios, string modeloDispositivo, int idAcceso, int canalRadio, int canal1, int canal2, int canal3, int canal4, int tiempoApertura, long claveUsuario)
        {

            // The Dispositivos row is inserted first because the JaltaRia row stores its id.
            SQLiteCommand comando = new SQLiteCommand("INSERT INTO Dispositivos (Nombre, numeroSerie, numeroUsuarios, tipoDispositivo, Acceso_idAcceso, modeloDispositivo) values (@nombre, " + numeroSerie.ToString() + "," + numeroUsuarios.ToString() + ", 1," + idAcceso.ToString() + ", @modelo);", m_dbConnection);
            comando.Parameters.AddWithValue("@nombre", Nombre ?? "");
            comando.Parameters.AddWithValue("@modelo", modeloDispositivo ?? "");
            comando.ExecuteNonQuery();

            // Reads the id of the Dispositivos row just inserted, before the JaltaRia insert
            // changes last_insert_rowid().
            SQLiteDataReader myReader = new SQLiteCommand("SELECT last_insert_rowid();", m_dbConnection).ExecuteReader();
            myReader.Read();
            int lastInsertID = myReader.GetInt32(0);

            // All channel, time and key values are numbers and are concatenated into the SQL;
            // claveUsuario is a long in an INT column, which SQLite stores as a 64-bit integer.
            // The two inserts do not form a transaction here, so if this one fails the device row
            // stays without a detail row unless the caller began a transaction.
            new SQLiteCommand("INSERT INTO JaltaRia (Dispositivos_idDispositivos, canalRadio, canal1, canal2, canal3, canal4, tiempoApertura, claveUsuario) values ("+ lastInsertID.ToString()+ ", "+ canalRadio.ToString ()+ ","+ canal1.ToString ()+ "," + canal2.ToString()+ "," + canal3.ToString()+ ","+canal4.ToString()+ ","+ tiempoApertura.ToString()+ ","+ claveUsuario.ToString()+" );", m_dbConnection).ExecuteNonQuery();
            myReader.Read();

            
            return lastInsertID; 
        }

        /// <summary>
        /// Same as insertarJaltaRia, but with tipoDispositivo 0 and a NorrivanKard detail
        /// row.
        /// </summary>
        public static int insertarNorrivanKard(string Nombre, int numeroSerie, int numeroUsuarios, string modeloDispositivo, int idAcceso, long claveLector, int tiempoApertura, long claveUsuario)
        {
            SQLiteCommand comando = new SQLiteCommand("INSERT INTO Dispositivos (Nombre, numeroSerie, numeroUsuarios, tipoDispositivo, Acceso_idAcceso, modeloDispositivo) values (@nombre, " + numeroSerie.ToString() + "," + numeroUsuarios.ToString() + ", 0," + idAcceso.ToString() + ", @modelo);", m_dbConnection);
            comando.Parameters.AddWithValue("@nombre", Nombre ?? "");
            comando.Parameters.AddWithValue("@modelo", modeloDispositivo ?? "");
            comando.ExecuteNonQuery();

            SQLiteDataReader myReader = new SQLiteCommand("SELECT last_insert_rowid();", m_dbConnection).ExecuteReader();
            myReader.Read();
            int lastInsertID = myReader.GetInt32(0);

            // claveLector and claveUsuario are longs; getClavesLectores later formats claveLector
            // as at least twelve hex digits.
            new SQLiteCommand("INSERT INTO NorrivanKard (Dispositivos_idDispositivos, claveLector, tiempoApertura, claveUsuario) values (" + lastInsertID.ToString() + ", " + claveLector.ToString()+ "," + tiempoApertura.ToString() + "," + claveUsuario.ToString() + " );", m_dbConnection).ExecuteNonQuery();
            myReader.Read();

            return lastInsertID;
        }

        /// <summary>
        /// Changes only numeroSerie and modeloDispositivo. The id, name, access and detail row stay
        /// the same, so slots and keys remain attached to the device.
        /// </summary>
        internal static bool updateDispositvoReemplazar(int idDispositvo, string modelo, int numeroSerie)
        {
            try
            {
                SQLiteCommand comando = new SQLiteCommand("UPDATE Dispositivos SET numeroSerie = " + numeroSerie.ToString() + ", modeloDispositivo = @modelo WHERE idDispositivos =" + idDispositvo.ToString(), m_dbConnection);
                comando.Parameters.AddWithValue("@modelo", modelo ?? "");
                comando.ExecuteNonQuery();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes the child rows before the device: first its slots, then any NorrivanKard and
        /// JaltaRia detail row (one of these two DELETEs matches nothing), then the Dispositivos
        /// row. Keys that occupied the slots are not deleted.
        /// </summary>
        public static Boolean eliminarDispositivo (int idDispositvo)
        {
            try
            {
                new SQLiteCommand("DELETE FROM Posicion WHERE Dispositivos_idDispositivos=" + idDispositvo.ToString(), m_dbConnection).ExecuteNonQuery();
                new SQLiteCommand("DELETE FROM NorrivanKard WHERE Dispositivos_idDispositivos=" + idDispositvo.ToString(), m_dbConnection).ExecuteNonQuery();
                new SQLiteCommand("DELETE FROM JaltaRia WHERE Dispositivos_idDispositivos=" + idDispositvo.ToString(), m_dbConnection).ExecuteNonQuery();
                // If any statement throws, the method returns false and the earlier deletes remain
                // unless the caller began a transaction.
                new SQLiteCommand("DELETE FROM Dispositivos WHERE idDispositivos=" + idDispositvo.ToString(), m_dbConnection).ExecuteNonQuery();
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Stores the identifier read from a programmed key together with its type code; the type
        /// arrives as a name and is mapped to a TipoLlave value.
        /// </summary>
        public static Boolean actualizarLlavesProgramada(int norrivanIntId, int idLlave, string tipoLlave)
        { 

            // Stays -1 when tipoLlave is none of the three names; the switch is case-sensitive, so
            // "simply" also leaves -1, and -1 is then written into Tipo.
            int intTipo = -1;

            switch(tipoLlave)
            {
                case "SIMPLY":
                    intTipo = TipoLlave.SIMPLY;
                    break;
                case "MULTI":
                    intTipo = TipoLlave.MULTI;
                    break;
                case "TARJETA":
                    intTipo = TipoLlave.TARJETA;
                    break;

            }

            try
            {
                // Only identificadorNorrivan and Tipo are set; this statement does not touch
                // programado or fechaProgramacion.
                new SQLiteCommand ("UPDATE Llaves SET identificadorNorrivan = " + norrivanIntId .ToString () + ",Tipo=" + intTipo.ToString() + " WHERE idContenedor =" + idLlave  .ToString (), m_dbConnection).ExecuteNonQuery();
                return true;
            } catch
            {
                return false;
            }
        }

        /// <summary>
        /// All user columns are nullable, but null arguments are still stored as empty strings;
        /// getUsuarioDNI also maps a null DNI to the empty string, so it finds users saved without
        /// a DNI.
        /// </summary>
        public static int insertarUsuario (string nombre, string apellidos, string DNI, string Direccion, string telefono, string email)
        {
            // The @email value goes into the EMAIL column, because SQLite column names are
            // case-insensitive.
            SQLiteCommand comando = new SQLiteCommand("INSERT INTO Usuarios (Nombre, Apellidos, DNI, Direccion, Telefono, Email, fechaAlta) values(@nombre,@apellidos,@dni,@direccion,@telefono,@email, datetime(CURRENT_TIMESTAMP, 'localtime'))", m_dbConnection);
            comando.Parameters.AddWithValue("@nombre", nombre ?? "");
            comando.Parameters.AddWithValue("@apellidos", apellidos ?? "");
            comando.Parameters.AddWithValue("@dni", DNI ?? "");
            comando.Parameters.AddWithValue("@direccion", Direccion ?? "");
            comando.Parameters.AddWithValue("@telefono", telefono ?? "");
            comando.Parameters.AddWithValue("@email", email ?? "");
            comando.ExecuteNonQuery();
            DbDataReader myReader = new SQLiteCommand("SELECT last_insert_rowid();", m_dbConnection).ExecuteReader();
            myReader.Read();
            return myReader.GetInt32(0);
        }




        /// <summary>
        /// Creates an empty slot with reposicion 0 and no key, and espacioOcupado takes its -1
        /// default. numeroSerie is the slot's own serial, which getNumerosSeriePosicion later
        /// formats as six hex digits.
        /// </summary>
        public static int insertarPosicion(int numeroSerie, int idDispositivo)
        {
            new SQLiteCommand("INSERT INTO Posicion (numeroSerie, reposicion, Dispositivos_idDispositivos, Llaves_idContenedor, fechaCreacion) values(" + numeroSerie.ToString() + ",0," + idDispositivo.ToString() + ",null, datetime(CURRENT_TIMESTAMP, 'localtime'))", m_dbConnection).ExecuteNonQuery();
            DbDataReader myReader = new SQLiteCommand("SELECT last_insert_rowid();", m_dbConnection).ExecuteReader();
            myReader.Read();
            return myReader.GetInt32(0);

        }

        /// <summary>
        /// A new key has programado 0 and a NULL identificadorNorrivan until
        /// actualizarLlavesProgramada runs.
        /// </summary>
        public static int insertarLlave(string nombre, int tipoLlave, int usuario)
        {
            // Tipo arrives here as a number, while actualizarLlavesProgramada maps a name to the
            // number.
            SQLiteCommand comando = new SQLiteCommand("INSERT INTO Llaves (nombre, Tipo, programado, Usuarios_idUsuarios) values(@nombre," + tipoLlave.ToString() + ",0," + usuario.ToString() + ")", m_dbConnection);
            comando.Parameters.AddWithValue("@nombre", nombre ?? "");
            comando.ExecuteNonQuery();
            DbDataReader myReader = new SQLiteCommand("SELECT last_insert_rowid();", m_dbConnection).ExecuteReader();
            myReader.Read();
            return myReader.GetInt32(0);

        }


        /// <summary>
        /// Puts a key into a slot, or empties the slot when llave is -1.
        /// </summary>
        public static int reservarPosicion(int posicion, int llave)
        {
            string sqlLlamada = "";

            // -1 writes NULL and frees the slot; any other value is stored as the key id without
            // checking that the key exists. Freeing a slot here, unlike in eliminarLlave, leaves
            // reposicion unchanged.
            if ( llave  == -1)
            {
                sqlLlamada = "UPDATE Posicion SET Llaves_idContenedor=null WHERE idPosicion =" + posicion.ToString();
            } else
            {
                sqlLlamada = "UPDATE Posicion SET Llaves_idContenedor=" + llave.ToString() + " WHERE idPosicion =" + posicion.ToString();
            }


            new SQLiteCommand(sqlLlamada, m_dbConnection).ExecuteNonQuery();
            // An UPDATE does not change last_insert_rowid(), so this returns the rowid of the most
            // recent INSERT on the shared connection, not idPosicion.
            DbDataReader myReader = new SQLiteCommand("SELECT last_insert_rowid();", m_dbConnection).ExecuteReader();
            myReader.Read();
            return myReader.GetInt32(0);

        }





        /// <summary>
        /// Starts a transaction on the shared connection; every later method call joins it until
        /// endTransaction or rollbackTransaction runs. SQLite rejects BEGIN while a transaction is
        /// open, so calls cannot nest.
        /// </summary>
        public static void beginTransaction()
        {
            new SQLiteCommand("BEGIN;", m_dbConnection).ExecuteNonQuery() ;

        }

        /// <summary>
        /// Undoes every change made since beginTransaction; SQLite raises an error when no
        /// transaction is open.
        /// </summary>
        public static void rollbackTransaction()
        {
            new SQLiteCommand("ROLLBACK;", m_dbConnection).ExecuteNonQuery();

        }

        /// <summary>
        /// END is SQLite's synonym for COMMIT.
        /// </summary>
        public static void endTransaction()
        {
            new SQLiteCommand("END;", m_dbConnection).ExecuteNonQuery();
        }

        /// <summary>
        /// Closes the shared connection; the other methods need it opened again, as
        /// IniciarBaseDatos does.
        /// </summary>
        public static void closeDB()
        {
            m_dbConnection.Close();
        }

        /// <summary>
        /// Returns every user. Ordinal 0 is idUsuarios, and NULL text columns come back as empty
        /// strings through DBNull.ToString().
        /// </summary>
        public static List<Usuario> getUsuarios()
        {
            List<Usuario> listaUsuarios = new List<Usuario>();
            SQLiteDataReader reader = new SQLiteCommand("select * from usuarios", m_dbConnection).ExecuteReader();

            while (reader.Read())
            {
                Usuario usu = new Usuario(reader.GetInt32 (0), reader["Nombre"].ToString(), reader["Apellidos"].ToString(), reader["DNI"].ToString(), reader["Direccion"].ToString(), reader["Telefono"].ToString(), reader["EMAIL"].ToString());

                listaUsuarios.Add(usu);
            }

            return listaUsuarios;
        }
    
        /// <summary>
        /// Returns only users linked to the site in IntalacionUsuarios; one output row per link
        /// row, and asignarUsuarioInstalacion never inserts a duplicate pair.
        /// </summary>
        public static List<Usuario> getUsuariosInstalacion(int idInstalacion)
        {
            List<Usuario> listaUsuarios = new List<Usuario>();
            SQLiteDataReader reader = new SQLiteCommand ("select Usuarios.idUsuarios, Usuarios.Nombre, Usuarios.Apellidos, Usuarios.DNI, Usuarios.Direccion, Usuarios.Telefono, Usuarios.EMAIL from Usuarios inner join IntalacionUsuarios on IntalacionUsuarios.idUsuarios = Usuarios.idUsuarios where IntalacionUsuarios.idInstalacion =" + idInstalacion.ToString(), m_dbConnection).ExecuteReader();

            while (reader.Read())
            {
                Usuario usu = new Usuario(reader.GetInt32(0), reader["Nombre"].ToString(), reader["Apellidos"].ToString(), reader["DNI"].ToString(), reader["Direccion"].ToString(), reader["Telefono"].ToString(), reader["EMAIL"].ToString());

                listaUsuarios.Add(usu);
            }

            return listaUsuarios;
        }

        /// <summary>
        /// Returns the user built from the first row, or null when the id does not exist; the loop
        /// ends on its first pass.
        /// </summary>
        public static Usuario getUsuario(int idUsuario)
        {
            SQLiteDataReader reader = new SQLiteCommand("select * from usuarios where idUsuarios = " + idUsuario.ToString(), m_dbConnection).ExecuteReader();

            while (reader.Read())
            {
                Usuario usu = new Usuario(reader.GetInt32(0), reader["Nombre"].ToString(), reader["Apellidos"].ToString(), reader["DNI"].ToString(), reader["Direccion"].ToString(), reader["Telefono"].ToString(), reader["EMAIL"].ToString());

                return usu;
            }

            return null;
        }

        /// <summary>
        /// DNI has no unique constraint, so when several users match, only the first row read is
        /// returned.
        /// </summary>
        public static Usuario getUsuarioDNI(string DNI)
        {
            SQLiteCommand comando = new SQLiteCommand("select * from usuarios where DNI = @dni", m_dbConnection);
            comando.Parameters.AddWithValue("@dni", DNI ?? "");
            SQLiteDataReader reader = comando.ExecuteReader();

            while (reader.Read())
            {
                Usuario usu = new Usuario(reader.GetInt32(0), reader["Nombre"].ToString(), reader["Apellidos"].ToString(), reader["DNI"].ToString(), reader["Direccion"].ToString(), reader["Telefono"].ToString(), reader["EMAIL"].ToString());

                return usu;
            }

            return null;
        }

        /// <summary>
        /// Usuarios comes first in select *, so ordinal 0 is the owner's idUsuarios. Returns null
        /// when the key does not exist.
        /// </summary>
        public static Usuario getUsuarioLlave(int idLlave)
        {
            SQLiteDataReader reader = new SQLiteCommand("select * from Usuarios inner join Llaves on Llaves.Usuarios_idUsuarios = Usuarios.idUsuarios Where Llaves.idContenedor = " + idLlave.ToString(), m_dbConnection).ExecuteReader();

            while (reader.Read())
            {
                Usuario usu = new Usuario(reader.GetInt32(0), reader["nombre"].ToString(), reader["apellidos"].ToString(), reader["DNI"].ToString(), reader["Direccion"].ToString(), reader["Telefono"].ToString(), reader["EMAIL"].ToString());
                return usu;
            }

            return null;
        }

        /// <summary>
        /// Joins Nombre and Apellidos with one space, so an empty surname leaves a trailing space.
        /// Returns null when the key does not exist.
        /// </summary>
        public static string getNombreUsuarioLlave(int idLlave)
        {
            SQLiteDataReader reader = new SQLiteCommand("select Usuarios.Nombre as nombre, Usuarios.Apellidos as apellidos from Usuarios inner join Llaves on Llaves.Usuarios_idUsuarios = Usuarios.idUsuarios Where Llaves.idContenedor = " + idLlave.ToString(), m_dbConnection).ExecuteReader();

            while (reader.Read())
            {
                return reader["nombre"].ToString() + " " + reader["apellidos"].ToString();
            }

            return null;
        }


        /// <summary>
        /// Loads every site; idInstalacion is at ordinal 0 in the column order of Instalacion.
        /// </summary>
        public static List<Instalacion> getInstalaciones()
        {
            List<Instalacion> listaInstalacion = new List<Instalacion>();
            SQLiteDataReader reader = new SQLiteCommand("select * from Instalacion", m_dbConnection).ExecuteReader();

            while (reader.Read())
            {
                Instalacion inst = new Instalacion(reader.GetInt32(0), reader["Nombre"].ToString(), reader["Direccion"].ToString(), reader["Informacion"].ToString());

                listaInstalacion.Add(inst);
            }

            return listaInstalacion;
        }


        /// <summary>
        /// Returns null when no site has this id.
        /// </summary>
        public static Instalacion getInstalacion(int id)
        {
            SQLiteDataReader reader = new SQLiteCommand("select * from Instalacion where idInstalacion=" + id.ToString() , m_dbConnection).ExecuteReader();

            while (reader.Read())
            {
                return new Instalacion(reader.GetInt32(0), reader["Nombre"].ToString(), reader["Direccion"].ToString(), reader["Informacion"].ToString());

            }

            return null;
        }

        /// <summary>
        /// Deletes only the Instalacion row; its Acceso rows and IntalacionUsuarios links are not
        /// removed here.
        /// </summary>
        internal static bool borrarInstalacion (int idInstalacion)
        {
            try
            {
                new SQLiteCommand ("DELETE FROM Instalacion WHERE idInstalacion=" + idInstalacion.ToString(), m_dbConnection).ExecuteNonQuery();
                return true;

            } catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns all accesses of a site, whatever devices they hold.
        /// </summary>
        public static List<Acceso> getAccesos(int instalacion)
        {
            List<Acceso> listaAccesos = new List<Acceso>();
            SQLiteDataReader reader = new SQLiteCommand("select * from Acceso where Instalacion_idInstalacion =" + instalacion.ToString(), m_dbConnection).ExecuteReader();

            while (reader.Read())
            {
                Acceso acc = new Acceso(reader.GetInt32(0), reader["Nombre"].ToString());

                listaAccesos.Add(acc);
            }

            return listaAccesos;
        }


        /// <summary>
        /// Returns accesses of the site that contain a device of type 0. The join yields one row
        /// per matching device, so an access with two such devices appears twice. Acceso comes
        /// first in select *, so ordinal 0 is idAcceso.
        /// </summary>
        public static List<Acceso> getAccesosKard(int instalacion)
        {
            List<Acceso> listaAccesos = new List<Acceso>();
            SQLiteDataReader reader = new SQLiteCommand("select * from Acceso inner join Dispositivos on Acceso.idAcceso = Dispositivos.Acceso_idAcceso where Dispositivos.tipoDispositivo = 0 AND Acceso.Instalacion_idInstalacion =" + instalacion.ToString(), m_dbConnection).ExecuteReader();

            while (reader.Read())
            {
                Acceso acc = new Acceso(reader.GetInt32(0), reader["Nombre"].ToString());

                listaAccesos.Add(acc);
            }

            return listaAccesos;
        }

        /// <summary>
        /// Same as getAccesosKard, but for devices of type 1.
        /// </summary>
        public static List<Acceso> getAccesosManager(int instalacion)
        {
            List<Acceso> listaAccesos = new List<Acceso>();
            SQLiteDataReader reader = new SQLiteCommand("select * from Acceso inner join Dispositivos on Acceso.idAcceso = Dispositivos.Acceso_idAcceso where Dispositivos.tipoDispositivo = 1 AND Acceso.Instalacion_idInstalacion =" + instalacion.ToString(), m_dbConnection).ExecuteReader();

            while (reader.Read())
            {
                Acceso acc = new Acceso(reader.GetInt32(0), reader["Nombre"].ToString());

                listaAccesos.Add(acc);
            }

            return listaAccesos;
        }


        /// <summary>
        /// Returns the devices of one access that have at least one slot; a device whose slot count
        /// is 0 is left out. The access name is passed as an empty string.
        /// </summary>
        public static List<Dispositivo> getDispositvosAcceso(int acceso)
        {
            List<Dispositivo> listaDispositivos = new List<Dispositivo>();
            SQLiteDataReader reader = new SQLiteCommand("select * from Dispositivos where Acceso_idAcceso =" + acceso.ToString(), m_dbConnection).ExecuteReader();

            while (reader.Read())
            {
                int idDispositivo = reader.GetInt32(0);


                // Runs a second query for each row while this reader stays open on the same
                // connection.
                if (getPosicionesDispositivo(idDispositivo) != 0)
                {
                    // Ordinals 2, 3 and 4 are numeroSerie, numeroUsuarios and tipoDispositivo in
                    // the Dispositivos column order.
                    Dispositivo disp = new Dispositivo(idDispositivo, reader["Nombre"].ToString(), reader.GetInt32(2), reader.GetInt32(3), reader.GetInt32(4), "");

                    listaDispositivos.Add(disp);

                }
            }

            return listaDispositivos;
        }

        /// <summary>
        /// Returns null when the id does not exist. As in getDispositvosAcceso, the access name is
        /// left empty.
        /// </summary>
        public static Dispositivo getDispositivoId (int idDispositivo)
        {

            Dispositivo dispositivo = null ;

            SQLiteDataReader reader = new SQLiteCommand("select * from Dispositivos where idDispositivos =" + idDispositivo.ToString(), m_dbConnection).ExecuteReader();

            while (reader.Read())
            {

                dispositivo = new Dispositivo(reader.GetInt32(0), reader["Nombre"].ToString(), reader.GetInt32(2), reader.GetInt32(3), reader.GetInt32(4), "");




            }

            return dispositivo;
        }


        /// <summary>
        /// Loads a device with its JaltaRia row and its access. Returns null when the device has no
        /// JaltaRia row, because the inner join then yields nothing.
        /// </summary>
        public static JaltaRia getDispositivoManager(int idDispositivo)
        {

            JaltaRia dispositivo = null;

            SQLiteDataReader reader = new SQLiteCommand("select * from Dispositivos inner join JaltaRia on JaltaRia.Dispositivos_idDispositivos = Dispositivos.idDispositivos inner join Acceso on Acceso.idAcceso = Dispositivos.Acceso_idAcceso where idDispositivos =" + idDispositivo.ToString(), m_dbConnection).ExecuteReader();
            // The channel values passed to JaltaRia are this fixed array; the row's canal1 to
            // canal4 columns are not read.
            int[] canales = { 2, 4, 8, 1 };
            
            while (reader.Read())
            {

                

                // Ordinals follow the select * order: 0-6 are Dispositivos, 7-14 JaltaRia,
                // so 13 is tiempoApertura and 14 claveUsuario, and 16 is the access's Nombre. Adding
                // a column to either table shifts them.
                dispositivo = new JaltaRia(reader.GetInt32(0), reader["nombre"].ToString(), reader.GetInt32(2), reader.GetInt32(3), reader.GetInt32(4), reader[16].ToString(), reader.GetInt64(14), canales, reader.GetInt32(13), reader["modelodispositivo"].ToString());




            }

            return dispositivo;
        }


        /// <summary>
        /// Loads a device with its NorrivanKard row and its access name. Returns null when there is
        /// no NorrivanKard row.
        /// </summary>
        public static NorrivanKard getDispositivoKard(int idDispositivo)
        {

            NorrivanKard dispositivo = null;

            SQLiteDataReader reader = new SQLiteCommand("select * from Dispositivos inner join NorrivanKard on NorrivanKard.Dispositivos_idDispositivos = Dispositivos.idDispositivos inner join Acceso on Acceso.idAcceso = Dispositivos.Acceso_idAcceso where idDispositivos =" + idDispositivo.ToString(), m_dbConnection).ExecuteReader();

            while (reader.Read())
            {



                // Ordinals 7-10 are NorrivanKard: 8 is claveLector, 9 tiempoApertura and 10
                // claveUsuario; 12 is the access's Nombre. They shift if the Dispositivos or
                // NorrivanKard columns change.
                dispositivo = new NorrivanKard(reader.GetInt32(0), reader["nombre"].ToString(), reader.GetInt32(2), reader.GetInt32(3), reader.GetInt32(4), reader[12].ToString(), reader.GetInt64(10), reader.GetInt64(8), reader.GetInt32(9), reader["modelodispositivo"].ToString());




            }

            return dispositivo;
        }

        /// <summary>
        /// Searches by device serial and keeps only rows whose model starts with the product id
        /// constant; when several rows match, the last one read is returned.
        /// </summary>
        public static NorrivanKard getDispositivoMicroKardBySerial ( int serialNumber)
        {
            NorrivanKard dispositivo = null;

            SQLiteDataReader reader = new SQLiteCommand("select * from Dispositivos inner join NorrivanKard on NorrivanKard.Dispositivos_idDispositivos = Dispositivos.idDispositivos inner join Acceso on Acceso.idAcceso = Dispositivos.Acceso_idAcceso where numeroSerie =" + serialNumber.ToString(), m_dbConnection).ExecuteReader();

            while (reader.Read())
            {

                // The first two characters of modeloDispositivo are read as a hex byte; for
                // example, "1F..." gives 31. A model shorter than two characters makes Substring
                // throw, and non-hex characters make Convert.ToUInt32 throw; neither exception is
                // caught here.
                if (Convert.ToUInt32(reader["modelodispositivo"].ToString().Substring(0, 2), 16) == global::JaltaRia.Constantes.NORRIVAN_MICRO_KARD_PRODUCT_ID)
                {
                    dispositivo = new NorrivanKard(reader.GetInt32(0), reader["nombre"].ToString(), reader.GetInt32(2), reader.GetInt32(3), reader.GetInt32(4), reader[12].ToString(), reader.GetInt64(10), reader.GetInt64(8), reader.GetInt32(9), reader["modelodispositivo"].ToString());
                }

            }

            return dispositivo;
        }


        /// <summary>
        /// Returns each slot's numeroSerie as upper-case hex padded to at least six digits.
        /// </summary>
        public static List <string> getNumerosSeriePosicion (int IdDispositivo)
        {


            List<string> numerosDeSerie = new List<string>();
            SQLiteDataReader reader = new SQLiteCommand("select numeroSerie from Posicion where Posicion.Dispositivos_idDispositivos =" + IdDispositivo.ToString(), m_dbConnection).ExecuteReader();

            while (reader.Read())
            {
                // For example, 4096 becomes "001000"; values above 0xFFFFFF keep all their digits.
                string nSerie = String.Format("{0:X6}", reader.GetInt32(0));


                numerosDeSerie.Add(nSerie);


            }


            return numerosDeSerie;

        }


        /// <summary>
        /// Returns every device under any access of the site. The access name comes from the
        /// nombreAcceso alias, which names the Acceso column without relying on the repeated name
        /// columns of the three tables.
        /// </summary>
        public static List<Dispositivo> getDispositvosInstalacion(int instalacion)
        {
            List<Dispositivo> listaDispositivos = new List<Dispositivo>();
            SQLiteDataReader reader = new SQLiteCommand("select *,Acceso.Nombre as nombreAcceso from Dispositivos inner join Acceso on Acceso.idAcceso = Dispositivos.Acceso_idAcceso inner join Instalacion on Acceso.Instalacion_idInstalacion = Instalacion.idInstalacion where Instalacion.idInstalacion = " + instalacion.ToString(), m_dbConnection).ExecuteReader();

            while (reader.Read())
            {
                Dispositivo disp = new Dispositivo(reader.GetInt32(0), reader["Nombre"].ToString(), reader.GetInt32(2), reader.GetInt32(3), reader.GetInt32(4), reader["nombreAcceso"].ToString());

                listaDispositivos.Add(disp);
            }

            return listaDispositivos;
        }

        /// <summary>
        /// Reads the escritor value from a registry subkey of the current user, opened read-only.
        /// OpenSubKey returns null when the subkey is missing and GetValue returns null when the
        /// value is missing; in either case the next call throws NullReferenceException.
        /// </summary>
        public static string getInstaladorRegistro()
        {
            var llave = Registry.CurrentUser.OpenSubKey("KARD\\NorrivanKardWriter", false);

            return llave.GetValue("escritor").ToString();


        }

        

        /// <summary>
        /// Counts the device's slots that hold a key. count(*) always returns one row, so the
        /// result is that count, which is 0 when no slot is taken.
        /// </summary>
        public static int getPosicionesOcupadasDispositivo(int idDispostivo)
        {

            int numeroPosiciones = -1;
            SQLiteDataReader reader = new SQLiteCommand("select count(*) from Posicion where Dispositivos_idDispositivos=" + idDispostivo.ToString() + " AND Llaves_idContenedor IS NOT NULL;", m_dbConnection).ExecuteReader();

            if (reader.HasRows )
            {
                reader.Read();

                numeroPosiciones = reader.GetInt32(0);
            }

            return numeroPosiciones;
        }




        /// <summary>
        /// Counts all slots of the device, taken or not; getDispositvosAcceso skips devices for
        /// which this returns 0.
        /// </summary>
        public static int getPosicionesDispositivo(int idDispostivo)
        {
            
                int numeroPosiciones = 0;
                SQLiteDataReader reader = new SQLiteCommand("select count(*) from Posicion where Dispositivos_idDispositivos=" + idDispostivo.ToString(), m_dbConnection).ExecuteReader();

                if (reader.HasRows)
                {
                reader.Read();
                
                    numeroPosiciones = reader.GetInt32(0);
                }

            return numeroPosiciones;
        }



        /// <summary>
        /// Finds a free slot in any device of the given type under one access and returns its
        /// idPosicion, or -1 when no slot qualifies.
        /// </summary>
        public static int getPosicionVaciaAcceso(int idAcceso, int tipoAcceso)
        {
            
                int posiscion = -1;
                // A slot qualifies when it holds no key and its reposicion is below 15. LIMIT 1
                // has no ORDER BY, so SQLite picks which of several free slots is returned.
                SQLiteDataReader reader = new SQLiteCommand("select * from Posicion inner join Dispositivos on Dispositivos.idDispositivos = Posicion.Dispositivos_idDispositivos WHERE Dispositivos.Acceso_idAcceso = "+ idAcceso.ToString() + " AND Posicion.Llaves_idContenedor IS NULL AND Posicion.reposicion < 15 AND Dispositivos.tipoDispositivo = " + tipoAcceso.ToString () +" LIMIT 1", m_dbConnection).ExecuteReader();

                if (reader.HasRows)
                {
                    reader.Read();
                    
                    // Posicion comes first in select *, so ordinal 0 is idPosicion.
                    posiscion = reader.GetInt32(0);
                }
            
            return posiscion;
        }

        /// <summary>
        /// Returns the slot a key holds in one access, or null. When the key holds several slots
        /// there, the loop keeps the last row read.
        /// </summary>
        public static Posicion getPosicionLlaveAcceso(int idLlave, int idAcceso)
        {


            Posicion pos = null;

            SQLiteDataReader myReader = new SQLiteCommand("select* from Posicion inner join Dispositivos on Dispositivos.idDispositivos = Posicion.Dispositivos_idDispositivos inner join Acceso on Acceso.idAcceso = Dispositivos.Acceso_idAcceso WHERE Posicion.Llaves_idContenedor = " + idLlave.ToString() + " AND Acceso.idAcceso = " + idAcceso.ToString(), m_dbConnection).ExecuteReader();

            while (myReader.Read())
            {
                // Ordinals follow Posicion's columns: 0 is idPosicion, 1 numeroSerie, 2 reposicion
                // and 6 espacioOcupado, and the fourth argument is always 0.
                pos = (new Posicion(myReader.GetInt32(0), myReader.GetInt32(1), myReader.GetInt32(2), 0, myReader.GetInt32(6)));
            }

            return pos;

        }

        /// <summary>
        /// Returns every slot that holds the key, across all devices.
        /// </summary>
        public static List <Posicion> getPosicionesLlave (int idLlave)
        {


            List<Posicion> posiciones = new List<Posicion>();

            SQLiteDataReader myReader = new SQLiteCommand("select * from Posicion where Posicion.Llaves_idContenedor = " + idLlave.ToString(), m_dbConnection).ExecuteReader();

            while (myReader.Read())
            {
                Posicion pos = (new Posicion(myReader.GetInt32(0), myReader.GetInt32(1), myReader.GetInt32(2), 0, myReader.GetInt32(6)));
                posiciones.Add(pos);
            }

            return posiciones;

        }


        /// <summary>
        /// Returns the keys of one user that occupy at least one slot; because of the inner join
        /// with Posicion, keys in no slot are not returned.
        /// </summary>
        public static List<Llave> getLlavesUsuario(int idUsuario, int idInstalacion)
        {
            List<Llave> llaves = new List<Llave>();
            string sqlLlamada;
            
            // 0 means every site; any other value adds a filter on that site.
            if (idInstalacion == 0)
            {
                sqlLlamada = "select distinct Llaves.idContenedor AS idLlave, Llaves.nombre AS nombreLlave, Llaves.Tipo AS tipoLlave, Llaves.identificadorNorrivan AS identificadorNorrivan from Llaves" +
                    " inner join Usuarios on Usuarios.idUsuarios = Llaves.Usuarios_idUsuarios" +
                    " inner join Posicion on Llaves.idContenedor = Posicion.Llaves_idContenedor" +
                    " inner join Dispositivos on Posicion.Dispositivos_idDispositivos = Dispositivos.idDispositivos" +
                    " inner join Acceso on Dispositivos.Acceso_idAcceso = Acceso.idAcceso" +
                    " inner join Instalacion on Acceso.Instalacion_idInstalacion = Instalacion.idInstalacion" +
                    " where Usuarios.idUsuarios = " + idUsuario.ToString();


            } else
            {
                sqlLlamada = "select distinct Llaves.idContenedor AS idLlave, Llaves.nombre AS nombreLlave, Llaves.Tipo AS tipoLlave, Llaves.identificadorNorrivan AS identificadorNorrivan from Llaves" +
                  " inner join Usuarios on Usuarios.idUsuarios = Llaves.Usuarios_idUsuarios" +
                  " inner join Posicion on Llaves.idContenedor = Posicion.Llaves_idContenedor" +
                  " inner join Dispositivos on Posicion.Dispositivos_idDispositivos = Dispositivos.idDispositivos" +
                  " inner join Acceso on Dispositivos.Acceso_idAcceso = Acceso.idAcceso" +
                  " inner join Instalacion on Acceso.Instalacion_idInstalacion = Instalacion.idInstalacion" +
                  " where Usuarios.idUsuarios = " + idUsuario.ToString() + " AND Instalacion.idInstalacion = " + idInstalacion.ToString();


            }


            // distinct collapses the repeated rows produced when a key holds several slots.
            SQLiteDataReader myReader = new SQLiteCommand(sqlLlamada, m_dbConnection).ExecuteReader();
           

            while (myReader.Read())
            {
                // Ordinal 2 is the tipoLlave alias, and a NULL identificadorNorrivan becomes an
                // empty string.
                Llave llave = new Llave(myReader.GetInt32(0), myReader["identificadorNorrivan"].ToString(), myReader["nombreLlave"].ToString(), myReader.GetInt32(2), idUsuario, 0, false);

                llaves.Add(llave);
            }

            return llaves;
        }

        /// <summary>
        /// Returns each key that holds a slot in the site once, ordered by id. Unlike
        /// getLlavesUsuario, the owner passed to Llave is 0.
        /// </summary>
        public static List<Llave> getLlavesInstalacion(int idInstalacion)
        {
            List<Llave> llaves = new List<Llave>();
          
                SQLiteDataReader myReader = new SQLiteCommand ("select distinct Llaves.idContenedor AS idLlave, Llaves.nombre AS nombreLlave, Llaves.Tipo AS tipoLlave, Llaves.identificadorNorrivan AS identificadorNorrivan from Llaves" +
                    " inner join Usuarios on Usuarios.idUsuarios = Llaves.Usuarios_idUsuarios" +
                    " inner join Posicion on Llaves.idContenedor = Posicion.Llaves_idContenedor" +
                    " inner join Dispositivos on Posicion.Dispositivos_idDispositivos = Dispositivos.idDispositivos" +
                    " inner join Acceso on Dispositivos.Acceso_idAcceso = Acceso.idAcceso" +
                    " inner join Instalacion on Acceso.Instalacion_idInstalacion = Instalacion.idInstalacion" +
                    " where Instalacion.idInstalacion = " + idInstalacion.ToString() + " ORDER BY Llaves.idContenedor; " , m_dbConnection).ExecuteReader();
           

            while (myReader.Read())
            {
                Llave llave = new Llave(myReader.GetInt32(0), myReader["identificadorNorrivan"].ToString(), myReader["nombreLlave"].ToString(), myReader.GetInt32(2), 0, 0, false);
                
                llaves.Add(llave);
            }

            return llaves;
        }

        /// <summary>
        /// Returns the site reached through the first slot the key holds, or null when it holds
        /// none.
        /// </summary>
        public static Instalacion getInstalacionLlave (int idLlave)
        {
            Instalacion instalacion = null;
            SQLiteDataReader myReader = new SQLiteCommand("select Instalacion.idInstalacion AS idInstalacion,Instalacion.Nombre AS nombreInstalacion, Instalacion.Direccion AS direccionInstalacion,  Instalacion.Informacion AS informacionInstalacion from Instalacion" +
                    " inner join Acceso on Acceso.Instalacion_idInstalacion = Instalacion.idInstalacion" +
                    " inner join Dispositivos on Dispositivos.Acceso_idAcceso = Acceso.idAcceso" +
                    " inner join Posicion on Posicion.Dispositivos_idDispositivos = Dispositivos.idDispositivos" +
                    " inner join Llaves on Posicion.Llaves_idContenedor = Llaves.idContenedor" +
                    " WHERE Llaves.idContenedor =" + idLlave.ToString() + " LIMIT 1; ", m_dbConnection).ExecuteReader();

            while (myReader.Read())
            {
               instalacion = new Instalacion(myReader.GetInt32(0), myReader["nombreInstalacion"].ToString(), myReader["direccionInstalacion"].ToString(), myReader["informacionInstalacion"].ToString());
                
                
            }


            return instalacion;
        }

        

        /// <summary>
        /// Returns null when the id does not exist.
        /// </summary>
        public static Llave getLlave (int idLlave)
        {
            SQLiteDataReader myReader = new SQLiteCommand("select * from Llaves where Llaves.idContenedor =" + idLlave.ToString() , m_dbConnection).ExecuteReader();
           
            while (myReader.Read())
            {
                // Ordinal 3 is Tipo. A NULL identificadorNorrivan becomes an empty string through
                // DBNull.ToString().
                return new Llave(myReader.GetInt32(0), myReader["identificadorNorrivan"].ToString(), myReader["nombre"].ToString(), myReader.GetInt32(3), 0 , 0, false);
            }

            return null;
        }


        /// <summary>
        /// Returns keys matching both the identifier and the type code, and keys with a NULL
        /// identifier never match. Unlike the site queries, this also returns keys that hold no
        /// slot.
        /// </summary>
        public static List<Llave> getLlavesIdNorrivan(int idNorrivan, int tipoLlave)
        {
            List<Llave> llaves = new List<Llave>();
            SQLiteDataReader myReader = new SQLiteCommand("select * from Llaves where Llaves.identificadorNorrivan =" + idNorrivan.ToString() + " AND Llaves.Tipo = " + tipoLlave.ToString(), m_dbConnection).ExecuteReader();
            while(myReader.Read())
            {
                Llave usu = new Llave(myReader.GetInt32(0), myReader["identificadorNorrivan"].ToString(), myReader["nombre"].ToString(), myReader.GetInt32(3), 0, 0, false);
                llaves.Add(usu);
            }

            return llaves;
        }

        /// <summary>
        /// Returns one Acceso per slot the key holds, so an access where the key has two slots
        /// appears twice.
        /// </summary>
        public static List<Acceso> getAccesosLlaves(int llave)
        {
            List<Acceso> listaAccesos = new List<Acceso>();
            SQLiteDataReader reader = new SQLiteCommand("select * from Acceso inner join Dispositivos on Acceso.idAcceso = Dispositivos.Acceso_idAcceso inner join Posicion on Posicion.Dispositivos_idDispositivos = Dispositivos.idDispositivos inner join Llaves on Llaves.idContenedor = Posicion.Llaves_idContenedor where Posicion.Llaves_idContenedor =" + llave.ToString(), m_dbConnection).ExecuteReader();

            while (reader.Read())
            {
                Acceso acc = new Acceso(reader.GetInt32(0), reader["Nombre"].ToString());

                listaAccesos.Add(acc);
            }

            return listaAccesos;
        }


        /// <summary>
        /// Returns the key id for an identifier within one site, or -1. If several keys share the
        /// identifier in that site, the first row read is returned.
        /// </summary>
        public static int getIdLlaveIdNorrivan(int idNorrivan, int idInstalacion)
        {
           
                int intIdLlave = -1;
                SQLiteDataReader myReader = new SQLiteCommand("select Llaves.idContenedor from Llaves" +
                    " inner join Posicion on Llaves.idContenedor = Posicion.Llaves_idContenedor" +
                    " inner join Dispositivos on Posicion.Dispositivos_idDispositivos = Dispositivos.idDispositivos" +
                    " inner join Acceso on Dispositivos.Acceso_idAcceso = Acceso.idAcceso" +
                    " inner join Instalacion on Acceso.Instalacion_idInstalacion = Instalacion.idInstalacion" +
                    " where identificadorNorrivan=" + idNorrivan.ToString() + " AND Instalacion.idInstalacion = " + idInstalacion.ToString(), m_dbConnection).ExecuteReader();

            if (myReader.HasRows)
            {
                myReader.Read();

                intIdLlave = myReader.GetInt32(0);
            }

            return intIdLlave;

        }

        /// <summary>
        /// Same as getIdLlaveIdNorrivan, but across all sites.
        /// </summary>
        public static int comprobarExisteLlaveBD ( int idNorrivan)
        {


            int intIdLlave = -1;
            SQLiteDataReader myReader = new SQLiteCommand("select Llaves.idContenedor from Llaves" +
                    " inner join Posicion on Llaves.idContenedor = Posicion.Llaves_idContenedor" +
                    " inner join Dispositivos on Posicion.Dispositivos_idDispositivos = Dispositivos.idDispositivos" +
                    " inner join Acceso on Dispositivos.Acceso_idAcceso = Acceso.idAcceso" +
                    " inner join Instalacion on Acceso.Instalacion_idInstalacion = Instalacion.idInstalacion" +
                    " where identificadorNorrivan=" + idNorrivan.ToString(), m_dbConnection).ExecuteReader();

            if (myReader.HasRows)
            {
                myReader.Read();

                intIdLlave = myReader.GetInt32(0);
            }

            return intIdLlave;



        }

        /// <summary>
        /// Returns -1 when the key occupies no slot in the site. A NULL identificadorNorrivan
        /// throws.
        /// </summary>
        public static int getIdNorrivanTarjeta (int idContenedor, int idInstalacion )
        {


            int intIdNorrivan = -1;
            SQLiteDataReader myReader = new SQLiteCommand("select Llaves.identificadorNorrivan from Llaves" +
                    " inner join Posicion on Llaves.idContenedor = Posicion.Llaves_idContenedor" +
                    " inner join Dispositivos on Posicion.Dispositivos_idDispositivos = Dispositivos.idDispositivos" +
                    " inner join Acceso on Dispositivos.Acceso_idAcceso = Acceso.idAcceso" +
                    " inner join Instalacion on Acceso.Instalacion_idInstalacion = Instalacion.idInstalacion" +
                    " where Llaves.idContenedor=" + idContenedor.ToString() + " AND Instalacion.idInstalacion = " + idInstalacion.ToString(), m_dbConnection).ExecuteReader();

            if (myReader.HasRows)
            {
                myReader.Read();

                intIdNorrivan = myReader.GetInt32(0);
            }

            return intIdNorrivan;



        }

        /// <summary>
        /// Returns -1 when the key does not exist. Unlike getidentificadorNorrivanTarjeta, a NULL
        /// identifier throws here instead of returning -1.
        /// </summary>
        public static int getidentificadorNorrivan (int idLlave)
        {

            int intIdNorrivan = -1;
            SQLiteDataReader myReader = new SQLiteCommand("select identificadorNorrivan from Llaves where idContenedor = " +idLlave.ToString(), m_dbConnection).ExecuteReader();

            if ( myReader.HasRows)
            {
                myReader.Read();
                intIdNorrivan = myReader.GetInt32(0);
            }

            return intIdNorrivan;



        }

        /// <summary>
        /// NorrivanKard comes first in select *, so ordinal 1 is claveLector. Returns 0 when the
        /// slot belongs to no reader device.
        /// </summary>
        public static long  getKeyLectorPosicion (int idPosicion)
        {
            long keyLector = 0;
            SQLiteDataReader myReader = new SQLiteCommand("select * from NorrivanKard inner join Dispositivos on Dispositivos.idDispositivos = NorrivanKard.Dispositivos_idDispositivos inner join Posicion on Posicion.Dispositivos_idDispositivos = Dispositivos.idDispositivos where Posicion.idPosicion =" + idPosicion.ToString(), m_dbConnection).ExecuteReader();

            if (myReader.HasRows)
            {
                myReader.Read();

                keyLector = myReader.GetInt64(1);
            }

            return keyLector;

        }

        /// <summary>
        /// Ordinal 3 of NorrivanKard is claveUsuario. Returns 0 when the slot belongs to no reader
        /// device.
        /// </summary>
        public static long getUserKeyPosicion(int idPosicion)
        {
            long keyUsuario = 0;
            SQLiteDataReader myReader = new SQLiteCommand("select * from NorrivanKard inner join Dispositivos on Dispositivos.idDispositivos = NorrivanKard.Dispositivos_idDispositivos inner join Posicion on Posicion.Dispositivos_idDispositivos = Dispositivos.idDispositivos where Posicion.idPosicion =" + idPosicion.ToString(), m_dbConnection).ExecuteReader();

            if (myReader.HasRows)
            {
                myReader.Read();

                keyUsuario = myReader.GetInt64(3);
            }

            return keyUsuario;

        }

        /// <summary>
        /// Same as getUserKeyPosicion, but for devices with a JaltaRia row, and claveUsuario is
        /// selected by name.
        /// </summary>
        public static long getUserKeyPosicionManager(int idPosicion)
        {
            long keyUsuario = 0;
            SQLiteDataReader myReader = new SQLiteCommand("select claveUsuario from JaltaRia inner join Dispositivos on Dispositivos.idDispositivos = JaltaRia.Dispositivos_idDispositivos inner join Posicion on Posicion.Dispositivos_idDispositivos = Dispositivos.idDispositivos where Posicion.idPosicion =" + idPosicion.ToString(), m_dbConnection).ExecuteReader();

            if (myReader.HasRows)
            {
                myReader.Read();

                keyUsuario = myReader.GetInt64(0);
            }

            return keyUsuario;

        }


        /// <summary>
        /// Returns every reader key as upper-case hex padded to twelve digits; for example, 255
        /// becomes "0000000000FF".
        /// </summary>
        public static List<string> getClavesLectores()
        {
            List<string> keyes = new List<string>();
            SQLiteDataReader myReader = new SQLiteCommand("select claveLector from NorrivanKard", m_dbConnection).ExecuteReader();

            while (myReader.Read())
            {
                long clave = myReader.GetInt64(0);

                keyes.Add(clave.ToString ("X12"));
            }

            return keyes;
        }

        /// <summary>
        /// Overwrites espacioOcupado, whose -1 default comes from the schema.
        /// </summary>
        public static bool updatePosicionEspacioOcupado(int idPosicion, int hueco)
        {
            try
            {
                new SQLiteCommand("UPDATE Posicion SET espacioOcupado=" + hueco.ToString() + " WHERE idPosicion =" + idPosicion.ToString(), m_dbConnection).ExecuteNonQuery();
                return true;
            } catch
            {
                return false;
            }

        }

        /// <summary>
        /// Reads reposicion and writes it back one higher; for example, 3 becomes 4. With ultima
        /// set it writes 15, which takes the slot out of getPosicionVaciaAcceso.
        /// </summary>
        public static bool updatePosicionAumentarRepo(int idPosicion, bool ultima)
        {
            int repo = 0;
            try
            {
                SQLiteDataReader myReader = new SQLiteCommand("select reposicion from Posicion where idPosicion=" + idPosicion.ToString(), m_dbConnection).ExecuteReader();

                // When the slot does not exist the loop does not run, repo becomes 1, and the
                // UPDATE matches nothing.
                while ( myReader.Read ())
                {
                    repo = myReader.GetInt32 (0);

                }
                repo++;

                if ( ultima)
                {
                    repo = 15;
                }

                new SQLiteCommand("UPDATE Posicion SET reposicion=" + repo.ToString() + " WHERE idPosicion =" + idPosicion.ToString(), m_dbConnection).ExecuteNonQuery();
                return true;
            }
            catch
            {
                return false;
            }

        }


        /// <summary>
        /// Sets reposicion to any value; at 15 or more, getPosicionVaciaAcceso no longer offers the
        /// slot.
        /// </summary>
        internal static bool updateRepoPosicion(int idPosicion, int reposicion)
        {

            try
            {
                new SQLiteCommand("UPDATE Posicion SET reposicion=" + reposicion.ToString() + " WHERE idPosicion =" + idPosicion.ToString(), m_dbConnection).ExecuteNonQuery();
                return true;
            }
            catch
            {
                return false;
            }

        }

        /// <summary>
        /// A null usuario throws inside the try, and the method returns false. Null fields are
        /// stored as empty strings.
        /// </summary>
        public static bool updateUsuario(Usuario usuario)
        {
            try
            {
                SQLiteCommand comando = new SQLiteCommand("UPDATE Usuarios SET Nombre=@nombre,Apellidos=@apellidos,DNI=@dni,Direccion=@direccion,Telefono=@telefono,EMAIL=@email WHERE idUsuarios =" + usuario.IdUsuarios.ToString(), m_dbConnection);
                comando.Parameters.AddWithValue("@nombre", usuario.Nombre ?? "");
                comando.Parameters.AddWithValue("@apellidos", usuario.Apellidos ?? "");
                comando.Parameters.AddWithValue("@dni", usuario.Dni ?? "");
                comando.Parameters.AddWithValue("@direccion", usuario.Direccion ?? "");
                comando.Parameters.AddWithValue("@telefono", usuario.Telefono ?? "");
                comando.Parameters.AddWithValue("@email", usuario.Email ?? "");
                comando.ExecuteNonQuery();
                return true;
            } catch
            {
                return false;
            }
        }

        /// <summary>
        /// Like getPosicionLlaveAcceso, but returns the first matching slot instead of the last.
        /// Posicion comes first in select *, so the ordinals are its own.
        /// </summary>
        public static Posicion getPosicionTarjeta(int idLlave, int idAcceso)
        {
            SQLiteDataReader myReader = new SQLiteCommand("select * from Posicion inner join Llaves on Llaves.idContenedor = Posicion.Llaves_idContenedor inner join Dispositivos on Dispositivos.idDispositivos = Posicion.Dispositivos_idDispositivos inner join Acceso on Acceso.idAcceso = Dispositivos.Acceso_idAcceso where Acceso.idAcceso = " + idAcceso.ToString() + " AND Llaves.idContenedor = " + idLlave.ToString(), m_dbConnection).ExecuteReader();
          
            while (myReader.Read())
            {

                return new Posicion(myReader.GetInt32(0), myReader.GetInt32(1), myReader.GetInt32(2), 0, myReader.GetInt32(6));

            }

            return null;
        }


        /// <summary>
        /// Links a user to a site once. Returns 0 when the pair already exists; otherwise it
        /// inserts the pair and returns the new rowid, which starts at 1.
        /// </summary>
        public static int asignarUsuarioInstalacion (int idUsuario, int instalacion)
        {
            SQLiteDataReader myReader = new SQLiteCommand("select idInstalacion from IntalacionUsuarios where idInstalacion = " + instalacion.ToString() + " AND idUsuarios = " + idUsuario.ToString(), m_dbConnection).ExecuteReader();

            if (!myReader.HasRows)
            {
                new SQLiteCommand("INSERT INTO IntalacionUsuarios (idInstalacion, idUsuarios) values (" + instalacion.ToString() + "," + idUsuario.ToString() + ")", m_dbConnection).ExecuteNonQuery();



                DbDataReader my2Reader = new SQLiteCommand("SELECT last_insert_rowid();", m_dbConnection).ExecuteReader();
                my2Reader.Read();
                return my2Reader.GetInt32(0);
            }
      
            
            return 0;
        }

        /// <summary>
        /// Deletes only the Acceso row; devices whose Acceso_idAcceso points at it remain.
        /// </summary>
        public static bool borrarAcceso (int idAcceso)
        {
            try
            {
                new SQLiteCommand("DELETE FROM Acceso WHERE idAcceso=" + idAcceso.ToString(), m_dbConnection).ExecuteNonQuery();
                return true; 

            } catch
            {
                return false;
            }

        }

    }
}

/*
 * Checks whether this machine can take the product upgrade and, if it can, writes the embedded
 * installer to the common documents folder and starts it. IsInstallationCandidate runs on a
 * background task started by App. It looks for a previous install, either a named database on the
 * local SQLEXPRESS instance or an Access database file, and then runs diagnosticTest, which chains
 * checks for admin rights, SQL presence, connection, service state and domain membership. The
 * result is left in isCandidate, which App reads before it calls Unpack; Unpack sets isRunning
 * once the installer process has started. All logging goes through the dispatcher and appends to
 * one text file at path, and writeLogMessage also appends to the on-screen document.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Linq;
using System.Management;
using System.Security.Principal;
using System.ServiceProcess;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Win32;
namespace MainWebInstallerPack
{
    public partial class MainWindow : Window
    {
        //*** START -- study installation candidates ***//

        // ******** WRITING log file ******** //
        private StreamWriter sw;
        /// <summary>
        /// Reused buffer for SQL text; dataBaseExists clears it before each use, so no earlier
        /// query text leaks into the command.
        /// </summary>
        private StringBuilder scriptBuilder;

        // ******** INSTALLATION FILES, folders, etc PARAMETERS */
        // log file
        private String path;

        // programms locations
        private String userProgrammLocation;

        /// <summary>
        /// Starts true in the constructor and is only ever cleared, by IsInstallationCandidate. App
        /// reads it after that task ends to choose between calling Unpack and a delayed shutdown.
        /// </summary>
        internal bool isCandidate
        {
            get;
            set;
        }

        /// <summary>
        /// Set true only by Unpack, after Process.Start returns without throwing. App shuts down
        /// with exit code -1 only when it is true, so a failed unpack leaves the window open.
        /// </summary>
        internal bool isRunning
        {
            get;
            set;
        }

        /// <summary>
        /// Access database file whose presence counts as a previous install when the SQL database
        /// check finds nothing.
        /// </summary>
        private String qualitanceAccessDDBBLocation = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments) + @"\Almenia\QCR\AlmeniaDDBBv2.mdb";
        /// <summary>
        /// Destination of the unpacked installer; File.Create in Unpack replaces any file already
        /// there.
        /// </summary>
        private String qualitanceInstallerLocation = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments) + @"\qualitance v4.0.2.exe";
        /// <summary>
        /// On-screen log document, owned by the UI thread; only writeLogMessage adds to it, inside
        /// a dispatcher call.
        /// </summary>
        private FlowDocument fd;

        public MainWindow()
        {
            InitializeComponent();
            scriptBuilder = new StringBuilder();
            //***** FILES VARIABLES VALUES *****/
            // summary document log file
            fd = new FlowDocument();
            fd.FontFamily = new FontFamily("Arial");
            fd.FontSize = 14;
            // Binds the document to the info control, so paragraphs added later by writeLogMessage
            // appear on screen.
            info.Document = fd;

            // Set here so that any log write before IsInstallationCandidate runs goes to the same
            // file; IsInstallationCandidate assigns the same value again.
            path = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + @"\InstallLog.txt";
            isCandidate = true;
            isRunning = false;
        }

        /// <summary>
        /// Left empty; App polls IsLoaded instead of waiting on this event.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
        }

#region[Diagnostic*** testing installation viability on the current ***/ computer
        /// <summary>
        /// Decision tree, logged step by step. A non-admin user always fails. For an admin, the
        /// result depends on whether the SQLEXPRESS registry key exists. If it does, passing
        /// requires a working connection; a failed connection fails whatever the service state is.
        /// If it does not, passing requires the machine not to be on a domain. For example, an
        /// admin with no SQLEXPRESS key on a standalone machine passes, while an admin with the
        /// key, a failed connection and a running service fails.
        /// </summary>
        private bool diagnosticTest()
        {
            bool isDiagnosticSuccesfull = false;

            writeFileLogMessage("");
            writeFileLogMessage("******Ini test diagnostic ****");

            //** test 1 ***//
            if (IsCurrentUserAdmin())
            {
                writeFileLogMessage(string.Format("User administrator: {0}", "true"));
                
                //**test 2 ***//
                if (isSQLServerEXPRESS())
                {
                    writeFileLogMessage(string.Format("There's SQL server on system (local or remote): {0}", "true"));
                    
                    // A successful open to master is enough on its own; the service check below
                    // runs only when it fails.
                    if (isConnectionStdPossible())
                    {
                        writeFileLogMessage(string.Format("Is possible a SQLSERVER standard connection: {0}", "true"));
                        isDiagnosticSuccesfull = true;
                    }
                    else
                    {
                        writeFileLogMessage(string.Format("Is possible a SQLSERVER standard connection: {0}", "false"));
                        // ***test 3 ***//
                        if (serverStatus())
                        {
             
                            writeFileLogMessage(string.Format("Server status: {0}", "is running."));
                            isDiagnosticSuccesfull = false;
                        }
                        else
                        {
                            writeFileLogMessage(string.Format("Server status: {0}", "is paused or stoped."));
                            writeFileLogMessage("The server status is in paused or stoped. Please, change server status (running) and execute the test app. ");
                            isDiagnosticSuccesfull = false;
                        }
                    }
                }
                else
                {
                    writeFileLogMessage(string.Format("There's SQL server on system (local or remote): {0}", "false"));
                    
                    //**test 2 ***//
                    if(isComputerDomainPart())
                    {
                        writeFileLogMessage(string.Format("Most likely, the computer is part of a client-server LAN: {0}", "true"));
                        isDiagnosticSuccesfull = false;
                    }
                    else
                    {
                        writeFileLogMessage(string.Format("Most likely, the computer is part of a client-server LAN: {0}", "false"));
                        isDiagnosticSuccesfull = true;
                    }
                }
            }
            else 
            { 
                writeFileLogMessage(string.Format("User administrator: {0}", "false"));
                writeFileLogMessage("The user is not administrator or cannot be determinated. To test, the user must be a computer administrator.");

                isDiagnosticSuccesfull = false;
            }

            // Writes the verdict line to the file log only; the caller decides what is shown on
            // screen.
            if (isDiagnosticSuccesfull)
                writeFileLogMessage("MONITOR and QUALITANCE can be installed in this computer.");
            else
               writeFileLogMessage("MONITOR and QUALITANCE cannot be installed in this computer with the current configuration.");

            writeFileLogMessage("******End diagnostic test****");
            writeFileLogMessage("");

            return isDiagnosticSuccesfull;
        }

        /// <summary>
        /// Three routes. A domain-joined machine delegates to IsDomainUserLocalAdmin. An Azure AD
        /// account is matched against the local Administrators members. Any other account is looked
        /// up in the machine context, first by its full name and then by its bare name. Any
        /// exception escaping the routes is logged, and the method returns false.
        /// </summary>
        internal bool IsCurrentUserAdmin()
        {
            bool isadmin = false;
            try
            {
                // Expected in the form prefix\account; the splits below rely on the backslash.
                string currentUserName = WindowsIdentity.GetCurrent().Name;

                writeFileLogMessage(("currentUserName: " + currentUserName));

                // WMI lookup of this machine; its Domain, UserName and PartOfDomain are logged,
                // and the first two feed the domain route.
                ManagementObject management = new ManagementObject("Win32_ComputerSystem.Name='" + Environment.MachineName + "'");
                writeFileLogMessage((string)management["Domain"] + ", " + (string)management["UserName"] + ", " + ((bool)management["PartOfDomain"]).ToString());

                // Passes the Domain and UserName values reported by WMI, not the process identity
                // read above.
                if (isComputerDomainPart())
                {
                    isadmin = IsDomainUserLocalAdmin((string)management["Domain"], (string)management["UserName"]);
                    return isadmin;
                }




                // Crear contexto para la máquina local
                using (PrincipalContext context = new PrincipalContext(ContextType.Machine))
                {

                    if (currentUserName.Contains("AzureAD"))
                    {

                        // Obtener información básica del usuario desde el username
                        string[] userNameParts = currentUserName.Split('\\');
                        // Without a backslash, index 1 throws; the outer catch logs it, and the
                        // method returns false.
                        string azureUserName = userNameParts[0] + "\\" + userNameParts[1];

                        writeFileLogMessage(string.Format("UserName: {0}, Azure user ", azureUserName));

                        try
                        {
                            // Verificar si el usuario actual es
                            // administrador local usando SID del grupo de administradores
                            using (var machineContext = new PrincipalContext(ContextType.Machine))
                            {
                                var adminSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                                // Looked up by the well-known SID so the match works whatever the
                                // group's localized name is.
                                var adminGroup = GroupPrincipal.FindByIdentity(machineContext, IdentityType.Sid, adminSid.Value);

                                if (null == adminGroup)
                                {
                                    isadmin = false;
                                }

                                // A member matches on either its SAM account name or its display
                                // name, compared without regard to case; the first match ends the
                                // loop.
                                foreach (var member in adminGroup.GetMembers())
                                {
                                    // Comparar el nombre SAM o el nombre principal del usuario
                                    if (string.Equals(member.SamAccountName, userNameParts[1], StringComparison.OrdinalIgnoreCase) ||
                                        string.Equals(member.Name, userNameParts[1], StringComparison.OrdinalIgnoreCase))
                                    {
                                        isadmin = true;
                                        break;
                                    }
                                }
                            }

                            return isadmin;

                        }
                        catch (Exception ex)
                        {
                            writeFileLogMessage("Error checking group membership: " + ex.Message);
                            return isadmin;
                        }
                    }

                    // Buscar al usuario en el contexto de la máquina local
                    UserPrincipal user = UserPrincipal.FindByIdentity(context, currentUserName);

                    // Logs True when the lookup by full name found nothing.
                    writeFileLogMessage(("up: " + (user == null).ToString()));

                    //forzar a la busqueda fuera o dentro del dominio
                    string[] userName = currentUserName.Split('\\');
                    // Only used in the log line below.
                    string domain_UserName = userName[0] + "\\" + userName[1];

                    writeFileLogMessage("UserName: " + domain_UserName);

                    // Retries with just the part after the backslash when the full name was not
                    // found.
                    if (null == user)
                    {
                        user = UserPrincipal.FindByIdentity(context, userName[1]);
                    }

                    // Si el usuario se encontró, comprobar si es miembro del grupo de administradores local:
                    if (user != null)
                        using (user)
                        {
                            // GetAuthorizationGroups returns the user's security groups including
                            // nested ones, so rights gained through a nested group also count.
                            isadmin = user.GetAuthorizationGroups()
                                       .Any(group => group.Sid == new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null));

                            return isadmin;
                        }
                    else
                    {
                        // When neither lookup found the user, it falls back to scanning the
                        // Administrators member list by name, as the Azure AD route does.
                        try
                        {
                            using (context)
                            {
                                var adminSid = new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null);
                                var adminGroup = GroupPrincipal.FindByIdentity(context, IdentityType.Sid, adminSid.Value);
                                if (null == adminGroup)
                                {
                                    isadmin = false;
                                }

                                foreach (var member in adminGroup.GetMembers())
                                {
                                    // Comparar el nombre SAM o el nombre principal del usuario
                                    if (string.Equals(member.SamAccountName, userName[1], StringComparison.OrdinalIgnoreCase) ||
                                        string.Equals(member.Name, userName[1], StringComparison.OrdinalIgnoreCase))
                                    {
                                        isadmin = true;
                                        break;
                                    }

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure here is only logged; isadmin stays false unless a match
                            // was set before the error.
                            writeFileLogMessage("Error checking group membership: " + ex.Message);
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                writeFileLogMessage("User privileges can't be determinated: ");
                writeFileLogMessage(string.Format("At Is user administrator: {0}", exp.Message));
                writeFileLogMessage(string.Format("At Is user administrator: {0}", exp.StackTrace));
            }

            return isadmin;
        }

        /// <summary>
        /// Finds the account by SAM name in the domain, then tests it against the local
        /// Administrators group. Members.Contains only sees direct members, so a user who is an
        /// admin only through a nested domain group gets false. A user or group that is not found,
        /// or any exception, also gives false.
        /// </summary>
        internal bool IsDomainUserLocalAdmin(string domain, string username)
        {
            try
            {
                // 1. Contexto del dominio
                using (var domainContext = new PrincipalContext(ContextType.Domain, domain))
                using (var machineContext = new PrincipalContext(ContextType.Machine))
                {
                    // Buscar el usuario en el dominio
                    UserPrincipal domainUser = UserPrincipal.FindByIdentity(
                        domainContext, IdentityType.SamAccountName, username);

                    if (domainUser == null)
                    {
                        writeFileLogMessage("Domain user not found.");
                        return false;
                    }

                    // 2. Buscar el grupo Administrators local
                    GroupPrincipal localAdminGroup = GroupPrincipal.FindByIdentity(
                        machineContext, IdentityType.Sid, new SecurityIdentifier(WellKnownSidType.BuiltinAdministratorsSid, null).Value);

                    if (localAdminGroup == null)
                    {
                        writeFileLogMessage("Local Administrators group not found.");
                        return false;
                    }

                    // 3. Verificar si el usuario es miembro directo
                    return localAdminGroup.Members.Contains(domainUser);
                }
            }
            catch (Exception exp)
            {
                writeFileLogMessage(string.Format("At IsDomainUserLocalAdmin: {0}", exp.Message));
                writeFileLogMessage(string.Format("At IsDomainUserLocalAdmin: {0}", exp.StackTrace));
                return false;
            }
        }

        /// <summary>
        /// Checks only whether the SQLEXPRESS instance key exists, using the 64-bit registry view
        /// so a 32-bit process still sees the 64-bit hive. Errors are logged, and the method
        /// returns false.
        /// </summary>
        private bool isSQLServerEXPRESS()
        {
            bool exists = false;

            try
            {
                using (RegistryKey keyHostServer = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    if (null != keyHostServer.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server\\MSSQL15.SQLEXPRESS"))
                    {
                        exists = true;
                    }
                }
            }
            catch (Exception exp)
            {
                writeFileLogMessage("SQL SERVER in the system can't be determinated: ");
                writeFileLogMessage(string.Format("At SQL SERVER in the system: {0}", exp.Message));
                writeFileLogMessage(string.Format("At SQL SERVER in the system: {0}", exp.StackTrace));
            }

            return exists;
        }

        /// <summary>
        /// Reads PartOfDomain from WMI. On failure it returns false, which diagnosticTest treats as
        /// a standalone machine.
        /// </summary>
        private bool isComputerDomainPart()
        {
            bool exists = false;

            try
            {
                ManagementObject management = new ManagementObject("Win32_ComputerSystem.Name='" + Environment.MachineName + "'");
                exists = (bool)management["PartOfDomain"];

            }
            catch (Exception exp)
            {
                writeFileLogMessage("Is the computer domain part can't be determinated: ");
                writeFileLogMessage(string.Format("At Is the computer domain part: {0}", exp.Message));
                writeFileLogMessage(string.Format("At Is the computer domain part: {0}", exp.StackTrace));
            }

            return exists;
        }

        /// <summary>
        /// Opens master on the local SQLEXPRESS named instance with Windows integrated
        /// authentication. Success of Open is the whole test.
        /// </summary>
        private bool isConnectionStdPossible()
        {

            bool isPossible=false;
            SqlConnection conn = new SqlConnection("Server=localhost\\SQLEXPRESS;Integrated security=SSPI;database=master");

            try
            {
                conn.Open();
                isPossible = true;
            }
            catch (Exception exp)
            {
                writeFileLogMessage("A standard connection is not possible:");
                writeFileLogMessage(string.Format("At Is a std connection possible: {0}", exp.Message));
                writeFileLogMessage(string.Format("At Is a std connection possible: {0}", exp.StackTrace));

            }
            finally
            {
                // Closes the connection only when it was opened.
                if (isPossible) 
                    conn.Close();
            }
            
            return isPossible;
        }

        /// <summary>
        /// Scans installed services by display name; the first match decides. If no service
        /// matches, or enumeration fails, the result is false.
        /// </summary>
        private bool serverStatus()
        {
            bool isServiceRunning = false;

            try
            {
                foreach (ServiceController srvController in ServiceController.GetServices())
                {
                    if (srvController.DisplayName == "SQL Server (SQLEXPRESS)")
                    {
                        if (srvController.Status == ServiceControllerStatus.Running)
                            isServiceRunning = true;

                        break;
                    }
                }
            }
            catch (Exception exp)
            {
                writeFileLogMessage("Server status can't be determinated: ");
                writeFileLogMessage(string.Format("At Server status: {0}", exp.Message));
                writeFileLogMessage(string.Format("At Server status: {0}", exp.StackTrace));
            }

            return isServiceRunning;
        }
#endregion
        /// <summary>
        /// Runs on a background task, so every log write is marshalled to the UI thread. It writes
        /// a timestamp to the log and detects a previous install; without one it clears isCandidate
        /// and skips diagnostics. Otherwise diagnosticTest decides whether isCandidate stays true.
        /// Its side effects are the log lines and isCandidate.
        /// </summary>
        public void IsInstallationCandidate()
        {
            writeLogMessage("***QUALITANCE installer***");
            writeLogMessage("");
            writeLogMessage("");

            // Pause before the checks begin.
            Thread.Sleep(2000);

            path = Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments)+ @"\InstallLog.txt";

            // find user programms and program files directory
            if (Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles).Contains("(x86)"))
            {
                userProgrammLocation = Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles).Replace(" (x86)", string.Empty);
            }
            else
            {
                userProgrammLocation = Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles);
            }

            //****** START -- to study installation candidate ******//

            //**** BEGIN: write log file****//
            if (File.Exists(path))
            {
                writeFileLogMessage(DateTime.Now.ToShortDateString()+", "+DateTime.Now.ToShortTimeString());
            }
            else
            {
                writeFileLogMessage(DateTime.Now.ToShortDateString() + ", " + DateTime.Now.ToShortTimeString());
            }
            //**** END: write log file****//

            // find previous version of qualitance
            if (false == isSQLServerOnSystem())
            {
                writeFileLogMessage("SQLEXPRESS 2019 NOT EXIST OR MONITOR/QUALITANCE DDBB NOT EXIST.");
                writeLogMessage("");

                if (File.Exists(qualitanceAccessDDBBLocation))
                {
                    writeFileLogMessage("ACCESS QUALITANCE DDBB EXISTS.");
                    writeLogMessage("");
                }
                else
                {
                    writeFileLogMessage("ACCESS QUALITANCE DDBB NOT EXISTS.");
                    writeLogMessage("No previous version of QUALITANCE found on this computer.Please contact support@vendor.example for assistance.");
                    writeLogMessage("");


                    isCandidate = false;
                }
            }

            // Diagnostics run only when a previous install was found; a failed diagnostic clears
            // isCandidate and shows a message on screen.
            if (isCandidate==true)
            {
                if (diagnosticTest())
                {
                        writeLogMessage("Please wait — QUALITANCE upgrade in progress... ");
                }
                else
                {
                    isCandidate = false;
                    writeLogMessage("The current computer configuration is not compatible with the QUALITANCE upgrade. Please contact support@vendor.example.");

                }
                
            }

            //****** END -- to study installation candidate ******//
        }


        /// <summary>
        /// True only when the SQLEXPRESS key exists and the named database is on that instance.
        /// Unlike isSQLServerEXPRESS, it has no try here, so registry errors propagate to
        /// IsInstallationCandidate.
        /// </summary>
        private Boolean isSQLServerOnSystem()
        {
            Boolean exists = false;

            using (RegistryKey keyHostServer = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
            {
                if (null != keyHostServer.OpenSubKey("SOFTWARE\\Microsoft\\Microsoft SQL Server\\MSSQL15.SQLEXPRESS"))
                {
                    exists = true;
                }
            }

            if (exists)
            {
                exists = dataBaseExists("AlmeniaDDBBv2");
                if (exists)
                {
                    writeFileLogMessage(string.Format("Server ddbb {0} exists. ", "AlmeniaDDBBv2"));
                }
            }

            return exists;
        }



        /// <summary>
        /// DB_ID returns the database id when the database exists, and NULL otherwise. The value is
        /// read as an object and tested with TryParse. For example, an id of 5 becomes "5" and
        /// gives true, while NULL comes back as DBNull, whose text does not parse, and gives false.
        /// Connection or query errors are logged, and the method returns false.
        /// </summary>
        private Boolean dataBaseExists(String dataBaseName)
        {
            Boolean isDDBB = false;

            SqlConnection conn = new SqlConnection("Server=localhost\\SQLEXPRESS;Integrated security=SSPI;database=master");

            try
            {
                conn.Open();
                // Clears the shared builder so the command text contains only this query.
                scriptBuilder.Clear();
                //****** OPENING CONNECTION ******/
                Object result = null;
                scriptBuilder.Append(" SELECT DB_ID(@dataBaseName) AS [basededades]");

                using (SqlCommand command = new SqlCommand(scriptBuilder.ToString(), conn))
                {
                    // The name is passed as a parameter, so it is never spliced into the SQL text.
                    command.Parameters.AddWithValue("@dataBaseName", dataBaseName);

                    using (SqlDataReader reader = command.ExecuteReader())
                    {
                        // A scalar SELECT always returns one row, so the single Read positions on
                        // it.
                        reader.Read();
                        result = reader.GetValue(0);
                    }
                }

                int output = 0;

                isDDBB = Int32.TryParse(result.ToString(), out output);
            }
            catch (Exception exp)
            {
                writeFileLogMessage(exp.ToString());
                isDDBB = false;
            }
            finally
            {
                // Closes only when Open succeeded, since a failed open leaves the connection
                // closed.
                if (conn.State == System.Data.ConnectionState.Open)
                {
                    conn.Close();
                }
            }

            return isDDBB;
        }

        /// <summary>
        /// Called from App's continuation, off the UI thread, so cursor and window changes go
        /// through the dispatcher. It shows a wait cursor, writes the embedded bytes to the
        /// installer path, restores the cursor, starts the installer, sets isRunning and closes the
        /// window. On any exception, it shows the message on screen, clears the cursor and leaves
        /// isRunning false.
        /// </summary>
        internal void Unpack()
        {
            try
            {
                Dispatcher.Invoke(
                          () =>
                              {
                                  Mouse.OverrideCursor = Cursors.Wait;
                              });

                // Full content of the embedded installer resource, written out in one call below.
                byte[] installerContent = MainWebInstallerPack.Properties.Resources.qualitance_v4_0_2.ToArray();
                using (FileStream stream = File.Create(qualitanceInstallerLocation))
                {
                    stream.Write(installerContent, 0, installerContent.Length);
                }

                Dispatcher.Invoke(
                          () =>
                          {
                              Mouse.OverrideCursor = null;
                          });

                // Disposing the Process object releases only its handle; the started installer
                // keeps running.
                using (Process runInstaller = new Process())
                {
                    runInstaller.StartInfo.FileName = qualitanceInstallerLocation;
                    runInstaller.Start();
                    // Set before the window closes, so App sees it and calls Shutdown after Unpack
                    // returns.
                    isRunning = true;

                    Dispatcher.Invoke(
                          () =>
                          {
                              this.Close();
                          });
                }

            }
            catch(Exception exp)
            { 
                // Shown on screen as well as in the file, so the user sees why nothing was
                // installed.
                writeLogMessage(string.Format("At Unpack: {0}", exp.Message));
                Dispatcher.Invoke(
                          () =>
                          {
                              Mouse.OverrideCursor = null;
                          });
            }
        }

        // write mes to log file in file system
        private void writeFileLogMessage(String mes)
        {
            // Invoke blocks the calling thread until the line is written, so lines from the
            // background task and the UI thread land in call order. Each call opens the file in
            // append mode, creating it if missing, and closes it.
            Dispatcher.Invoke(
                          () =>
                          {

                              // The shared sw field is reassigned on every write; it is only used
                              // inside this using block.
                              using (sw = new StreamWriter(path, true))
                              {
                                  sw.WriteLine(mes);
                              }
                          });


        }

        // write mes to log file in file system and in log file in GUI
        private void writeLogMessage(String mes)
        {
            // Same append as writeFileLogMessage, plus a bold paragraph added to the on-screen
            // document. It runs on the UI thread, which owns fd.
            Dispatcher.Invoke(
                          () =>
                          {

                              using (sw = new StreamWriter(path, true))
                              {
                                  sw.WriteLine(mes);
                              }

                              Paragraph paragraph;
                              Run description = new Run(mes);
                              paragraph = new Paragraph(description);
                              // A zero margin lets consecutive log lines stack without paragraph
                              // spacing.
                              paragraph.Margin = new Thickness(0);
                              description.FontWeight = FontWeights.Bold;

                              fd.Blocks.Add(paragraph);
                          });

        }


    }

}

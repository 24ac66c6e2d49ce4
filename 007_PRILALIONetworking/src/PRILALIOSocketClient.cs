using System;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Net;
using System.Collections.ObjectModel;
using PRILALIO;
using System.Collections.Generic;

namespace PRILALIO.Networking
{
    public static class PRILALIOSocketClient
    {
        /// <summary>
        /// The default buffer size 1024.
        /// </summary>
        public const int BUFFERSIZE = 1024;
        /// <summary>
        /// Default buffer sleep 20.
        /// </summary>
        public const int BUFFERSLEEP = 20;

        /// <summary>
        /// Returns a list of Users.
        /// </summary>
        /// <param name="server">The Server to communicate with.</param>
        /// <param name="log">The EventLog to log errors to.</param>
        /// <returns>Returns a list of Users.</returns>
        public static Users GetUsers(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try 
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP),server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork, 
                        SocketType.Stream, ProtocolType.Tcp );
                        using (sender)
                        {
                            try
                            {
                                // Connect the socket to the remote endpoint.  
                                sender.Connect(remoteEP);

                                // Get the network stream to communicate with the host.
                                using (NetworkStream ns = new NetworkStream(sender))
                                {
                                    // Create the command and serialize it.
                                    using (MemoryStream memstr = new MemoryStream())
                                    {
                                        Command command = new Command();
                                        command.TheCommand = CommandTypes.GetUsers;

                                        BinaryFormatter bformat = new BinaryFormatter();
                                        bformat.Serialize(memstr, command);
                                        ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                        ns.Flush();
                                    }

                                    // Write the response in a MemoryStream
                                    using (MemoryStream memstr = new MemoryStream())
                                    {
                                        int byteCount = BUFFERSIZE;
                                        while (byteCount > 0)
                                        {
                                            System.Threading.Thread.Sleep(BUFFERSLEEP);
                                            ns.Flush();
                                            byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                            memstr.Write(bytes, 0, byteCount);
                                        }

                        // Create the binary formatter.
                        BinaryFormatter bformat = new BinaryFormatter();
                        memstr.Position = 0;
                        CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                        if (response.Response == ResponseTypes.Ok)
                        {
                            return (Users)response.Data;
                        }
                        else
                        {
                            return null;
                        }
                    }}} 
                    catch (Exception exceptionLog) 
                    {
                        // Connection did not succeed; Maybe server was busy.                        
                        lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetUsers"); }
                        return null;
                    } 
                }}
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetUsers"); }
                    return null;
                }                
        }

        /// <summary>
        /// Returns a list of EventLogEntries.
        /// </summary>
        /// <param name="server">The Server to communicate with.</param>
        /// <param name="log">The EventLog to log errors to.</param>
        /// <returns>Returns a list of EventLogEntries.</returns>
        public static EventLog GetLogEntries(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[6144];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.GetLogEntries;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = 6144;
                                    System.Threading.Thread.Sleep(150);
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(10);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, 6144);
                                        memstr.Write(bytes, 0, byteCount);
                                    }

                        // Create the binary formatter.
                        BinaryFormatter bformat = new BinaryFormatter();
                        memstr.Position = 0;
                        CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                        if (response.Response == ResponseTypes.Ok)
                        {
                            return (EventLog)response.Data;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    }
                    }
                    catch (Exception exceptionLog)
                    {
                        // Connection did not succeed; Maybe server was busy.                        
                        lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetLogEntries"); }
                        return null;
                    }
                }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetLogEntries"); }
                    return null;
                }
        }

        /// <summary>
        /// Logs a User into PRILALIO Server.
        /// </summary>
        /// <param name="server">The Server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <param name="user">The user's username and password</param>
        /// <returns>Returns a User if the login succeeds otherwise null.</returns>
        public static User Login(Server server, EventLog log, User user)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.Login;
                                    command.Data = user;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }

                        // Create the binary formatter.
                        BinaryFormatter bformat = new BinaryFormatter();
                        memstr.Position = 0;
                        CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                        if (response.Response == ResponseTypes.Ok)
                        {
                            return (User)response.Data;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    }
                    }
                    catch (Exception exceptionLog)
                    {
                        lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "Login"); }
                        return null;
                    }
                }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "Login"); }
                    return null;
                }
        }

        /// <summary>
        /// Tells the PRILALIO Server to add the given user to the system.
        /// </summary>
        /// <param name="server">The Server to communicate with.</param>
        /// <param name="log">The EventLog.</param>
        /// <param name="user">The user's username and password</param>
        /// <returns>Returns the User if the user was added to system ok, otherwise null.</returns>
        public static User AddUser(Server server, EventLog log, User user)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.AddUser;
                                    command.Data = user;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }

                        // Create the binary formatter.
                        BinaryFormatter bformat = new BinaryFormatter();
                        memstr.Position = 0;
                        CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                        if (response.Response == ResponseTypes.Ok)
                        {
                            return (User)response.Data;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    }
                    }
                    catch (Exception exceptionLog)
                    {
                        lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "AddUser"); }
                        return null;
                    }
                }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "AddUser"); }
                    return null;
                }
        }

        /// <summary>
        /// Tells the PRILALIO Server to modify the given user.
        /// </summary>
        /// <param name="server">The Server to communicate with.</param>
        /// <param name="log">The EventLog.</param>
        /// <param name="user">The user's username and password</param>
        /// <returns>Returns the User if the user was modified ok, otherwise null.</returns>
        public static User ModifyUser(Server server, EventLog log, User user)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.ModifyUser;
                                    command.Data = user;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }

                        // Create the binary formatter.
                        BinaryFormatter bformat = new BinaryFormatter();
                        memstr.Position = 0;
                        CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                        if (response.Response == ResponseTypes.Ok)
                        {
                            return (User)response.Data;
                        }
                        else
                        {
                            return null;
                        }
                    }
                    }
                    }
                    catch (Exception exceptionLog)
                    {
                        lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "ModifyUser"); }
                        return null;
                    }
                }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "ModifyUser"); }
                    return null;
                }
        }

        /// <summary>
        /// Tells the PRILALIO Server to delete the given user.
        /// </summary>
        /// <param name="server">The Server to communicate with.</param>
        /// <param name="log">The EventLog.</param>
        /// <param name="user">The user's username and password</param>
        /// <returns>Returns the User if the user was deleted ok, otherwise null.</returns>
        public static User DeleteUser(Server server, EventLog log, User user)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.DeleteUser;
                                    command.Data = user;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }

                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return (User)response.Data;
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "DeleteUser"); }
                            return null;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "DeleteUser"); }
                    return null;
                }
        }

        /// <summary>
        /// Sends a GetPRILALIOFile command to the PRILALIO Server.
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <returns>The PRILALIOFile being used in the PRILALIO Server.</returns>
        public static PRILALIOObject GetPRILALIOFile(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.GetPRILALIOFile;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return (PRILALIOObject)response.Data;
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetPRILALIOFile"); }

                            return null;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetPRILALIOFile"); }
                    return null;
                }
        }

        /// <summary>
        /// Sends a PublishPRILALIOFile command to the PRILALIO Server.
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <param name="pdxfile">The PRILALIOFile to send to the appliance.</param>
        /// <returns>True if the PRILALIOFile was published, otherwise false.</returns>
        public static bool PublishPRILALIOFile(Server server, EventLog log, PRILALIOObject pdxfile)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.PublishPRILALIOFile;
                                    command.Data = pdxfile;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }

                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "PublishPRILALIOFile"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "PublishPRILALIOFile"); }
                    return false;
                }
        }

        public static List<string> GetAudioFiles(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP;
                    if (server != null)
                    {
                        remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);
                    }
                    else
                    {
                        return null;
                    }

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.GetAudioFiles;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        if (response.Data != null)
                                        {
                                            return (List<string>)response.Data;
                                        }
                                        else
                                        {
                                            return null;
                                        }
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetAudioFiles"); }
                            return null;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetAudioFiles"); }
                    return null;
                }
        }

        public static string GetAudioFileName(Server server, EventLog log, string FileID)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.GetAudioFileName;
                                    command.Data = FileID;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return (string)response.Data;
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetAudioFileName"); }
                            return null;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetAudioFileName"); }
                    return null;
                }
        }

        /// <summary>
        /// DeleteAudioFileName calls the PrilaLioServer to delete the filename.
        /// </summary>
        /// <param name="server">The server information.</param>
        /// <param name="log">The log file.</param>
        /// <param name="filename">The filename to delete.</param>
        /// <returns></returns>
        public static bool DeleteAudioFiles(Server server, EventLog log, string filename)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.DeleteAudioFiles;
                                    command.Data = filename;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "DeleteAudioFiles"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "DeleteAudioFiles"); }
                    return false;
                }
        }

        /// <summary>
        /// Calls the PrilaLioServer to add an audio file for scheduled playback
        /// </summary>
        /// <param name="server">The server information.</param>
        /// <param name="log">The log file.</param>
        /// <param name="datafile">The file to upload.</param>
        /// <returns></returns>
        public static bool AddAudioFile(Server server, EventLog log, DataFile datafile)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.AddAudioFile;
                                    command.Data = datafile;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "AddAudioFile"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "AddAudioFile"); }
                    return false;
                }
        }

        /// <summary>
        /// TurnDebuggingOn sends a request to turn debugging on to the PRILALIO Server. 
        /// If PRILALIO Server has issued a StepLine, this call will return true as it will push out the current step-
        /// Does not flag to jump to the next!!!
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <returns>True if PRILALIO Server turns debug on, otherwise false.</returns>
        public static bool TurnDebuggingOn(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.TurnDebugOn;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "TurnDebuggingOn"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "TurnDebuggingOn"); }
                    return false;
                }
        }

        /// <summary>
        /// TurnDebuggingOff sends a request to turn debugging off to the PRILALIO Server.
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <returns>True if PRILALIO Server turns debug off, otherwise false.</returns>
        public static bool TurnDebuggingOff(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.TurnDebugOff;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "TurnDebuggingOff"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "TurnDebuggingOff"); }
                    return false;
                }
        }

        /// <summary>
        /// GetDebugState returns the state of the BlackBoxDebug object
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <returns>True if BlackBoxDebug is running (at least once), otherwise false.</returns>
        public static bool? GetDebugState(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.GetDebugState;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        if ((bool)response.Data)
                                        {
                                            return true;
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetDebugState"); }
                            return null;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetDebugState"); }
                    return false;
                }
        }

        /// <summary>
        /// PurgeLogEntries calles the PRILALIOServer PurgeLogEntries to clear out the Logs (an Event Log).
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <returns></returns>
        public static bool? PurgeLogEntries(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.PurgeLogs;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "PurgeLogEntries"); }
                            return null;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "PurgeLogEntries"); }
                    return false;
                }
        }

        public static List<int> GetAllVolumes(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.GetAllDeviceVolumes;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return (List<int>)response.Data;
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetVolumes"); }
                            return null;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetVolumes"); }
                    return null;
                }
        }

        /// <summary>
        /// GetVolume calls the PRILALIOServer to get the volume of the channel.
        /// </summary>
        /// <param name="server">The server information.</param>
        /// <param name="log">A place to log an error.</param>
        /// <param name="channelIndex">The channel index to retrieve the volume of.</param>
        /// <returns></returns>
        public static int GetVolume(Server server, EventLog log, int channelIndex)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.GetDeviceVolume;
                                    command.Data = channelIndex;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return (int)response.Data;
                                    }
                                    else
                                    {
                                        return 0;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetVolume"); }
                            return 0;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetVolume"); }
                    return 0;
                }
        }

        /// <summary>
        /// SetVolume calls PRILALIOServer to set the volume for the output.
        /// </summary>
        /// <param name="server">The server information.</param>
        /// <param name="log">A place to log an error.</param>
        /// <param name="audioOutput">The output channel information.</param>
        /// <returns></returns>
        public static bool SetVolume(Server server, EventLog log, AudioOutput audioOutput)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

            try
            {
                // Connect to a remote device.  
                // Establish the remote endpoint for the socket.  
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                // Create a TCP/IP  socket.  
                Socket sender = new Socket(AddressFamily.InterNetwork,
                    SocketType.Stream, ProtocolType.Tcp);
                using (sender)
                {
                    try
                    {
                        // Connect the socket to the remote endpoint.  
                        sender.Connect(remoteEP);

                        // Get the network stream to communicate with the host.
                        using (NetworkStream ns = new NetworkStream(sender))
                        {
                            // Create the command and serialize it.
                            using (MemoryStream memstr = new MemoryStream())
                            {
                                Command command = new Command();
                                command.TheCommand = CommandTypes.SetDeviceVolume;
                                command.Data = audioOutput;

                                BinaryFormatter bformat = new BinaryFormatter();
                                bformat.Serialize(memstr, command);
                                ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                ns.Flush();
                            }

                            // Write the response in a MemoryStream
                            using (MemoryStream memstr = new MemoryStream())
                            {
                                int byteCount = BUFFERSIZE;
                                while (byteCount > 0)
                                {
                                    System.Threading.Thread.Sleep(BUFFERSLEEP);
                                    ns.Flush();
                                    byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                    memstr.Write(bytes, 0, byteCount);
                                }
                                memstr.Flush();
                                // Create the binary formatter.
                                BinaryFormatter bformat = new BinaryFormatter();
                                memstr.Position = 0;
                                CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                if (response.Response == ResponseTypes.Ok)
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    catch (Exception exceptionLog)
                    {
                        lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "SetVolume"); }
                        return false;
                    }
                }
            }
            catch (Exception exceptionLog)
            {
                lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "SetVolume"); }
                return false;
            }
        }

        /// <summary>
        /// SetEQSettings calls PRILALIOServer to set the EQ settings for the output port.
        /// </summary>
        /// <param name="server">The server information.</param>
        /// <param name="log">A place to log an error.</param>
        /// <param name="output">The output channel information.</param>
        /// <returns></returns>
        public static bool SetEQSettings(Server server, EventLog log, AudioOutput output)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.SetEQSettings;
                                    command.Data = output;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "SetEQSettings"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "SetEQSettings"); }
                    return false;
                }
        }
        /// <summary>
        /// VerifyDSPIP verifies that the DSP is pingable and present.
        /// </summary>
        /// <param name="server">The server information.</param>
        /// <param name="log">A place to log an error.</param>
        /// <param name="IP">The IP Address of the device to check.</param>
        /// <returns></returns>
        public static bool VerifyHiQNetDeviceIP(Server server, EventLog log, string IP)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.VerifyDSPIP;
                                    command.Data = IP;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        bool success = (bool)response.Data;
                                        return success;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "VerifyDSPIP"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "VerifyDSPIP"); }
                    return false;
                }
        }

        /// <summary>
        /// VerifyPagingStationIP verifies that the Paging Station is pingable and present.
        /// </summary>
        /// <param name="server">The server information.</param>
        /// <param name="log">A place to log an error.</param>
        /// <param name="IP">The IP address of the Paging Station</param>
        /// <returns></returns>
        public static bool VerifyPagingStationIP(Server server, EventLog log, string IP)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.VerifyPSIP;
                                    command.Data = IP;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "VerifyPagingStationIP"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "VerifyPagingStationIP"); }
                    return false;
                }
        }

        /// <summary>
        /// TestZone calls the PRILALIO Server to Test the Zone.
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <param name="zone">The Zone object to test.</param>
        /// <returns>Returns true if the test passed, otherwise false.</returns>
        public static bool? TestZone(Server server, EventLog log, Zone zone)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

            try
            {
                // Connect to a remote device.  
                // Establish the remote endpoint for the socket.  
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                // Create a TCP/IP  socket.  
                Socket sender = new Socket(AddressFamily.InterNetwork,
                    SocketType.Stream, ProtocolType.Tcp);
                using (sender)
                {
                    try
                    {
                        // Connect the socket to the remote endpoint.  
                        sender.Connect(remoteEP);

                        // Get the network stream to communicate with the host.
                        using (NetworkStream ns = new NetworkStream(sender))
                        {
                            // Create the command and serialize it.
                            using (MemoryStream memstr = new MemoryStream())
                            {
                                Command command = new Command();
                                command.TheCommand = CommandTypes.TestZone;
                                command.Data = zone;

                                BinaryFormatter bformat = new BinaryFormatter();
                                bformat.Serialize(memstr, command);
                                ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                ns.Flush();
                            }

                            // Write the response in a MemoryStream
                            using (MemoryStream memstr = new MemoryStream())
                            {
                                int byteCount = BUFFERSIZE;
                                while (byteCount > 0)
                                {
                                    System.Threading.Thread.Sleep(BUFFERSLEEP);
                                    ns.Flush();
                                    byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                    memstr.Write(bytes, 0, byteCount);
                                }
                                memstr.Flush();
                                // Create the binary formatter.
                                BinaryFormatter bformat = new BinaryFormatter();
                                memstr.Position = 0;
                                CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                if (response.Response == ResponseTypes.Ok)
                                {
                                    bool success = (bool)response.Data;
                                    return success;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }
                    }
                    catch (Exception exceptionLog)
                    {
                        // Connection did not succeed; Maybe server was busy.                        
                        lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "TestZone"); }
                        return false;
                    }
                }
            }
            catch (Exception exceptionLog)
            {
                lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "TestZone"); }
                return false;
            }
        }

        /// <summary>
        /// GetPCHeardAudioValue calls the PRILALIO Server to Test the audio file of the Pc Heard Zone..
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <param name="zone">The pc heard Zone object to test.</param>
        /// <returns>Returns true if the test passed, otherwise false.</returns>
        public static bool? GetPCHeardAudioValue(Server server, EventLog log, Zone zone)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

            try
            {
                // Connect to a remote device.  
                // Establish the remote endpoint for the socket.  
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                // Create a TCP/IP  socket.  
                Socket sender = new Socket(AddressFamily.InterNetwork,
                    SocketType.Stream, ProtocolType.Tcp);
                using (sender)
                {
                    try
                    {
                        // Connect the socket to the remote endpoint.  
                        sender.Connect(remoteEP);

                        // Get the network stream to communicate with the host.
                        using (NetworkStream ns = new NetworkStream(sender))
                        {
                            // Create the command and serialize it.
                            using (MemoryStream memstr = new MemoryStream())
                            {
                                Command command = new Command();
                                command.TheCommand = CommandTypes.GetPCHeardAudioStatus;
                                command.Data = zone;

                                BinaryFormatter bformat = new BinaryFormatter();
                                bformat.Serialize(memstr, command);
                                ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                ns.Flush();
                            }

                            // Write the response in a MemoryStream
                            using (MemoryStream memstr = new MemoryStream())
                            {
                                int byteCount = BUFFERSIZE;
                                while (byteCount > 0)
                                {
                                    System.Threading.Thread.Sleep(BUFFERSLEEP);
                                    ns.Flush();
                                    byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                    memstr.Write(bytes, 0, byteCount);
                                }
                                memstr.Flush();
                                // Create the binary formatter.
                                BinaryFormatter bformat = new BinaryFormatter();
                                memstr.Position = 0;
                                CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                if (response.Response == ResponseTypes.Ok)
                                {
                                    bool success = (bool)response.Data;
                                    return success;
                                }
                                else
                                {
                                    return null;
                                }
                            }
                        }
                    }
                    catch (Exception exceptionLog)
                    {
                        // Connection did not succeed; Maybe server was busy.                        
                        lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetPCHeardAudioValue"); }
                        return false;
                    }
                }
            }
            catch (Exception exceptionLog)
            {
                lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetPCHeardAudioValue"); }
                return false;
            }
        }

        /// <summary>
        /// GetBOBStatus calls the PRILALIO Server to get Server's BOB's Statuses.
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <param name="BOBindex">Which BOB.</param>
        /// <returns>The BOB's information of the device.</returns>
        public static PDXBOB GetBOBStatus(Server server, EventLog log, int BOBindex)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.GetBOBStatus;
                                    command.Data = BOBindex;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return (PDXBOB)response.Data;
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                        catch (System.Threading.ThreadAbortException)
                        {
                            return null;
                        }
                        catch (System.Threading.ThreadInterruptedException)
                        {
                            return null;
                        }
                        catch (Exception exceptionLog)
                        {
                            // Connection did not succeed; Maybe server was busy.                       
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetBOBStatus"); }
                            return null;
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    return null;
                }
                catch (System.Threading.ThreadInterruptedException)
                {
                    return null;
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetBOBStatus"); }
                    return null;
                }
            
        }

        /// <summary>
        /// GetDevices calls the PRILALIO Server to get Server's Device's Statuses.
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <returns>The Device information of the devices.</returns>
        public static ObservableCollection<Device> GetDevices(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.GetDevices;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return (ObservableCollection<Device>)response.Data;
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            // Connection did not succeed; Maybe server was busy.                        
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetDevices"); }
                            return null;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetDevices"); }
                    return null;
                }            
        }

        /// <summary>
        /// GetPagingStationStatus calls the PRILALIO Server to get Server's PagingStation Statuses.
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <param name="PagingStationindex">Which Paging Station.</param>
        /// <returns>The Paging Station's information of the device.</returns>
        public static PagingStationStatus GetPagingStationStatus(Server server, EventLog log, int PagingStationindex)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.GetPagingStationStatus;
                                    command.Data = PagingStationindex;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return (PagingStationStatus)response.Data;
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                        catch (System.Threading.ThreadAbortException)
                        {
                            return null;
                        }
                        catch (System.Threading.ThreadInterruptedException)
                        {
                            return null;
                        }
                        catch (Exception exceptionLog)
                        {
                            // Connection did not succeed; Maybe server was busy.                       
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetPagingStationStatus"); }
                            return null;
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    return null;
                }
                catch (System.Threading.ThreadInterruptedException)
                {
                    return null;
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetPagingStationStatus"); }
                    return null;
                }
            
        }

        /// <summary>
        /// TestDSP calls the PRILALIO Server to Test the DSP.
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <param name="IP">The DSP IP Address to test.</param>
        /// <returns>Returns true if the test passed, otherwise false.</returns>
        public static bool TestDSP(Server server, EventLog log, string IP)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.TestDSP;
                                    command.Data = IP;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        bool success = (bool)response.Data;
                                        return success;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            // Connection did not succeed; Maybe server was busy.                        
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "TestDSP"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "TestDSP"); }
                    return false;
                }
        }

        /// <summary>
        /// TestPagingStation calls the PRILALIO Server to Test the Paging Station.
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <param name="IP">The Paging Station IP Address to test.</param>
        /// <returns>Returns true if the test passed, otherwise false.</returns>
        public static bool TestPagingStation(Server server, EventLog log, string IP)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.TestPS;
                                    command.Data = IP;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        bool success = (bool)response.Data;
                                        return success;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            // Connection did not succeed; Maybe server was busy.                        
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "TestPS"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "TestPS"); }
                    return false;
                }
        }

        /// <summary>
        /// GetOutputChannelStatus calls the PRILALIO Server to get Server's Output Channel Statuses.
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <returns>The Output Channel status info.</returns>
        public static OutputChannelData GetOutputChannelStatus(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.GetOutputChannelStatus;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return (OutputChannelData)response.Data;
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                        catch (System.Threading.ThreadAbortException)
                        {
                            return null;
                        }
                        catch (System.Threading.ThreadInterruptedException)
                        {
                            return null;
                        }
                        catch (Exception exceptionLog)
                        {
                            // Connection did not succeed; Maybe server was busy.                        
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetOutputChannelStatus"); }
                            return null;
                        }
                    }
                }
                catch (System.Threading.ThreadAbortException)
                {
                    return null;
                }
                catch (System.Threading.ThreadInterruptedException)
                {
                    return null;
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetOutputChannelStatus"); }
                    return null;
                }
        }

        /// <summary>
        /// Server_Loaded calls the PRILALIO Server to determine if the Server is still loading and should not connect yet.
        /// </summary>
        /// <param name="server">The server to communicate with.</param>
        /// <param name="log">The EventLog to write errors to.</param>
        /// <returns>Returns true if the PRILALIOTouchpanel to wait for the load.</returns>
        public static bool ServerLoaded(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.ServerLoaded;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }

                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        bool completeLoading = (bool)response.Data;
                                        return !completeLoading;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            // Connection did not succeed; Maybe server was busy.                            
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "Server_Loaded"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "Server_Loaded"); }
                    return false;
                }
        }

        /// <summary>
        /// The call to Set the Gain on the AudioInput.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="log"></param>
        /// <param name="audioInput"></param>
        /// <returns></returns>
        public static bool SetGain(Server server, EventLog log, AudioInput audioInput)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

            try
            {
                // Connect to a remote device.  
                // Establish the remote endpoint for the socket.  
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                // Create a TCP/IP  socket.  
                Socket sender = new Socket(AddressFamily.InterNetwork,
                    SocketType.Stream, ProtocolType.Tcp);
                using (sender)
                {
                    try
                    {
                        // Connect the socket to the remote endpoint.  
                        sender.Connect(remoteEP);

                        // Get the network stream to communicate with the host.
                        using (NetworkStream ns = new NetworkStream(sender))
                        {
                            // Create the command and serialize it.
                            using (MemoryStream memstr = new MemoryStream())
                            {
                                Command command = new Command();
                                command.TheCommand = CommandTypes.SetDeviceGain;
                                command.Data = audioInput;

                                BinaryFormatter bformat = new BinaryFormatter();
                                bformat.Serialize(memstr, command);
                                ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                ns.Flush();
                            }

                            // Write the response in a MemoryStream
                            using (MemoryStream memstr = new MemoryStream())
                            {
                                int byteCount = BUFFERSIZE;
                                while (byteCount > 0)
                                {
                                    System.Threading.Thread.Sleep(BUFFERSLEEP);
                                    ns.Flush();
                                    byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                    memstr.Write(bytes, 0, byteCount);
                                }
                                memstr.Flush();
                                // Create the binary formatter.
                                BinaryFormatter bformat = new BinaryFormatter();
                                memstr.Position = 0;
                                CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                if (response.Response == ResponseTypes.Ok)
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    catch (Exception exceptionLog)
                    {
                        lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "SetGain"); }
                        return false;
                    }
                }
            }
            catch (Exception exceptionLog)
            {
                lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "SetGain"); }
                return false;
            }
        }

        /// <summary>
        /// The call for FailOver_Restore.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="log"></param>
        /// <param name="ct16s"></param>
        /// <returns></returns>
        public static bool FailOverRestore(Server server, EventLog log, string ct16s)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.FailOverRestore;
                                    command.Data = ct16s;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "FailOver_Restore"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "FailOver_Restore"); }
                    return false;
                }
        }

        /// <summary>
        /// Adds the Device.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="log"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool AddDevice(Server server, EventLog log, Device device)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.AddDevice;
                                    command.Data = device;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "AddDevice"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "AddDevice"); }
                    return false;
                }
        }

        /// <summary>
        /// Removes the Device.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="log"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool RemoveDevice(Server server, EventLog log, Device device)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.RemoveDevice;
                                    command.Data = device;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "RemoveDevice"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "RemoveDevice"); }
                    return false;
                }
        }

        /// <summary>
        /// Updates a Device.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="log"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        public static bool UpdateDevice(Server server, EventLog log, Device device)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.UpdateDevice;
                                    command.Data = device;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return true;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "UpdateDevice"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "UpdateDevice"); }
                    return false;
                }
        }

        /// <summary>
        /// Used by the PRILALIOSettingsTab to check the status of the enabled check box.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        public static bool GetIsDHCPEnabled(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

            try
            {
                // Connect to a remote device.  
                // Establish the remote endpoint for the socket.  
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                // Create a TCP/IP  socket.  
                Socket sender = new Socket(AddressFamily.InterNetwork,
                    SocketType.Stream, ProtocolType.Tcp);
                using (sender)
                {
                    try
                    {
                        // Connect the socket to the remote endpoint.  
                        sender.Connect(remoteEP);

                        // Get the network stream to communicate with the host.
                        using (NetworkStream ns = new NetworkStream(sender))
                        {
                            // Create the command and serialize it.
                            using (MemoryStream memstr = new MemoryStream())
                            {
                                Command command = new Command();
                                command.TheCommand = CommandTypes.GetIsDHCPEnabled;

                                BinaryFormatter bformat = new BinaryFormatter();
                                bformat.Serialize(memstr, command);
                                ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                ns.Flush();
                            }

                            // Write the response in a MemoryStream
                            using (MemoryStream memstr = new MemoryStream())
                            {
                                int byteCount = BUFFERSIZE;
                                while (byteCount > 0)
                                {
                                    System.Threading.Thread.Sleep(BUFFERSLEEP);
                                    ns.Flush();
                                    byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                    memstr.Write(bytes, 0, byteCount);
                                }
                                memstr.Flush();
                                // Create the binary formatter.
                                BinaryFormatter bformat = new BinaryFormatter();
                                memstr.Position = 0;
                                CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                if (response.Response == ResponseTypes.Ok)
                                {
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return (bool)response.Data;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    catch (Exception exceptionLog)
                    {
                        lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetIsDHCPEnabled"); }
                        return false;
                    }
                }
            }
            catch (Exception exceptionLog)
            {
                lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetIsDHCPEnabled"); }
                return false;
            }
        }

        /// <summary>
        /// Used by the PRILALIOSettingsTab to enable DHCP.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="log"></param>
        /// <param name="enable"></param>
        /// <returns></returns>
        public static bool EnableDHCP(Server server, EventLog log, bool enable)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

            try
            {
                // Connect to a remote device.  
                // Establish the remote endpoint for the socket.  
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                // Create a TCP/IP  socket.  
                Socket sender = new Socket(AddressFamily.InterNetwork,
                    SocketType.Stream, ProtocolType.Tcp);
                using (sender)
                {
                    try
                    {
                        // Connect the socket to the remote endpoint.  
                        sender.Connect(remoteEP);

                        // Get the network stream to communicate with the host.
                        using (NetworkStream ns = new NetworkStream(sender))
                        {
                            // Create the command and serialize it.
                            using (MemoryStream memstr = new MemoryStream())
                            {
                                Command command = new Command();
                                command.TheCommand = CommandTypes.EnableDHCP;
                                command.Data = enable;

                                BinaryFormatter bformat = new BinaryFormatter();
                                bformat.Serialize(memstr, command);
                                ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                ns.Flush();
                            }

                            // Write the response in a MemoryStream
                            using (MemoryStream memstr = new MemoryStream())
                            {
                                int byteCount = BUFFERSIZE;
                                while (byteCount > 0)
                                {
                                    System.Threading.Thread.Sleep(BUFFERSLEEP);
                                    ns.Flush();
                                    byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                    memstr.Write(bytes, 0, byteCount);
                                }
                                memstr.Flush();
                                // Create the binary formatter.
                                BinaryFormatter bformat = new BinaryFormatter();
                                memstr.Position = 0;
                                CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                if (response.Response == ResponseTypes.Ok)
                                {
                                    return true;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    catch (Exception exceptionLog)
                    {
                        lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "EnableDHCP"); }
                        return false;
                    }
                }
            }
            catch (Exception exceptionLog)
            {
                lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "EnableDHCP"); }
                return false;
            }
        }

        /// <summary>
        /// Used by the PRILALIOSettingsTab to Get the ProductKey string and start the demo if needed.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        public static string GetProductKey(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.GetProductKey;
                                    command.Data = "";

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        return (string)response.Data;
                                    }
                                    else
                                    {
                                        return null;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetProductKey"); }
                            return null;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "GetProductKey"); }
                    return null;
                }
        }

        /// <summary>
        /// Used by the PRILALIOSettingsTab to send a license string to be checked.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="log"></param>
        /// <param name="licenseString"></param>
        /// <returns></returns>
        public static bool SendLicenseString(Server server, EventLog log, string licenseString)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

            try
            {
                // Connect to a remote device.  
                // Establish the remote endpoint for the socket.  
                IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                // Create a TCP/IP  socket.  
                Socket sender = new Socket(AddressFamily.InterNetwork,
                    SocketType.Stream, ProtocolType.Tcp);
                using (sender)
                {
                    try
                    {
                        // Connect the socket to the remote endpoint.  
                        sender.Connect(remoteEP);

                        // Get the network stream to communicate with the host.
                        using (NetworkStream ns = new NetworkStream(sender))
                        {
                            // Create the command and serialize it.
                            using (MemoryStream memstr = new MemoryStream())
                            {
                                Command command = new Command();
                                command.TheCommand = CommandTypes.SendLicenseString;
                                command.Data = licenseString;

                                BinaryFormatter bformat = new BinaryFormatter();
                                bformat.Serialize(memstr, command);
                                ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                ns.Flush();
                            }

                            // Write the response in a MemoryStream
                            using (MemoryStream memstr = new MemoryStream())
                            {
                                int byteCount = BUFFERSIZE;
                                while (byteCount > 0)
                                {
                                    System.Threading.Thread.Sleep(BUFFERSLEEP);
                                    ns.Flush();
                                    byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                    memstr.Write(bytes, 0, byteCount);
                                }
                                memstr.Flush();
                                // Create the binary formatter.
                                BinaryFormatter bformat = new BinaryFormatter();
                                memstr.Position = 0;
                                CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                if (response.Response == ResponseTypes.Ok)
                                {
                                    bool completeLoading = true;
                                    return completeLoading;
                                }
                                else
                                {
                                    return false;
                                }
                            }
                        }
                    }
                    catch (Exception exceptionLog)
                    {
                        lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "SendLicenseString"); }
                        return false;
                    }
                }
            }
            catch (Exception exceptionLog)
            {
                lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "SendLicenseString"); }
                return false;
            }
        }

        /// <summary>
        /// Used by the PRILALIOSettings Tab to determine if the Server is licensed or not.
        /// </summary>
        /// <param name="server"></param>
        /// <param name="log"></param>
        /// <returns></returns>
        public static bool Licensed(Server server, EventLog log)
        {
            // Data buffer for incoming data.  
            byte[] bytes = new byte[BUFFERSIZE];

                try
                {
                    // Connect to a remote device.  
                    // Establish the remote endpoint for the socket.  
                    IPEndPoint remoteEP = new IPEndPoint(IPAddress.Parse(server.IP), server.Port);

                    // Create a TCP/IP  socket.  
                    Socket sender = new Socket(AddressFamily.InterNetwork,
                        SocketType.Stream, ProtocolType.Tcp);
                    using (sender)
                    {
                        try
                        {
                            // Connect the socket to the remote endpoint.  
                            sender.Connect(remoteEP);

                            // Get the network stream to communicate with the host.
                            using (NetworkStream ns = new NetworkStream(sender))
                            {
                                // Create the command and serialize it.
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    Command command = new Command();
                                    command.TheCommand = CommandTypes.Licensed;

                                    BinaryFormatter bformat = new BinaryFormatter();
                                    bformat.Serialize(memstr, command);
                                    ns.Write(memstr.ToArray(), 0, memstr.ToArray().Length);
                                    ns.Flush();
                                }

                                // Write the response in a MemoryStream
                                using (MemoryStream memstr = new MemoryStream())
                                {
                                    int byteCount = BUFFERSIZE;
                                    while (byteCount > 0)
                                    {
                                        System.Threading.Thread.Sleep(BUFFERSLEEP);
                                        ns.Flush();
                                        byteCount = ns.Read(bytes, 0, BUFFERSIZE);
                                        memstr.Write(bytes, 0, byteCount);
                                    }
                                    memstr.Flush();
                                    // Create the binary formatter.
                                    BinaryFormatter bformat = new BinaryFormatter();
                                    memstr.Position = 0;
                                    CommandResponse response = (CommandResponse)bformat.Deserialize(memstr);
                                    if (response.Response == ResponseTypes.Ok)
                                    {
                                        bool lic = (bool)response.Data;
                                        return lic;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                }
                            }
                        }
                        catch (Exception exceptionLog)
                        {
                            // Connection did not succeed; Maybe server was busy.                            
                            lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "Licensed"); }
                            return false;
                        }
                    }
                }
                catch (Exception exceptionLog)
                {
                    lock (log) { log.addErrorLogEvent("Error", exceptionLog.ToString(), "Licensed"); }
                    return false;
                }
        }
    }

}

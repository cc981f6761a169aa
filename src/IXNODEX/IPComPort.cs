/*
 * Runs a buffered port over a TCP socket. The constructor starts a background thread that ticks
 * every 50 ms while ShallBeOpen is set, or sleeps 1000 ms otherwise. Under _inputBufferLock, each
 * tick reconnects if needed, reads up to 255 available bytes, appends them to _inputBuffer and
 * passes them to ParseDownBuffer. Open sets ShallBeOpen and connects through EnsurePortOpen and
 * ReInit; Close clears the flag and can drop the socket. Sends go straight to the socket.
 * Recovering decides whether failures are logged and returned as false or an error state, or
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using IXNODEX.Com;
using System.Net;
using System.Net.Sockets;

using System.Windows.Forms;
using log4net;

namespace IXNODEX
{
  public class IPComPort : BufferedComPort
  {
    private static readonly ILog _logger = LogManager.GetLogger(typeof(IPComPort));

    protected System.Threading.Thread _thread = null;

    public IPComPortSettings Settings
    {
      get;
      private set;
    }


    public System.Net.Sockets.TcpClient TcpClient { get; set; } = null;

    public bool Recovering
    {
      get;
      private set;
    }

    public bool ShallBeOpen
    {
      get;
      private set;
    }

    public IPAddress IPAddress
    {
      get
      {
        IPAddress address;
        if (Settings.DestinationHostOrIPAddress == null)
          return null;
        else
          return IPAddress.TryParse(Settings.DestinationHostOrIPAddress, out address) ? address : null;
      }
    }

    public override bool IsOpened
    {
      get
      {
        try
        {
          // Any exception while checking is logged and reported as not open, so callers never see
          // it.
          return ShallBeOpen && TcpClient != null && TcpClient.Connected;
        }
        catch
        {
          _logger.Error($"Konnte nicht prüfen ob Port  {PortDescription} offen ist.");
          return false;
        }
      }

    }

    public string PortDescription
    {
      get
      {
        if (this.Settings == null)
          return "Unconfigured IP port";
        else
          return this.Settings.DestinationHostOrIPAddress + ":" + this.Settings.DestinationPort.ToString();
      }
    }

    public override string Description
    {
      get
      {
        return this.ToString();
      }
    }

    public override string DescriptionShort
    {
      get
      {
        return this.ToString();
      }
    }

    public IPComPort(IPComPortSettings settings, bool recovering = true)
    {
      // Sets the base buffer's MaxInputBufferLength to 1024 * 1024 = 1,048,576 bytes.
      MaxInputBufferLength = 1024 * 1024;


      Recovering = recovering;
      // A null _inputBuffer means empty; HandleIPDataReceived and ReInit rely on this.
      _inputBuffer = null;
      Settings = settings;

      // The thread starts at once but only reads after Open sets ShallBeOpen.
      _thread = new System.Threading.Thread(ThreadMain);
      _thread.Name = "IPPort";
      _thread.IsBackground = true;
      _thread.Start();
    }

    public IPComPort(string ipAddress, int port, bool recovering = true)
      : this(new IPComPortSettings(ipAddress, port), recovering)
    {
    }


    protected void ThreadMain(object args)
    {
      // The loop ends only when an abort is requested; otherwise the background thread runs for
      // the life of the process, and tick errors are logged without stopping it.
      while (_thread.ThreadState != System.Threading.ThreadState.AbortRequested)
      {
        if (ShallBeOpen)
        {
          try
          {
            CheckTick();
          }
          catch (Exception ex)
          {
            _logger.Error($"Tick failed: {ex.Flatten()}");
          }
        }

        // Polls every 50 ms while the port should be open and every 1000 ms while idle.
        System.Threading.Thread.Sleep(ShallBeOpen ? 50 : 1000);
      }
    }

    private void CheckTick()
    {
      // Holding the lock keeps reconnects and reads from interleaving with ReInit, Clear and
      // SimulateReceive.
      lock (_inputBufferLock)
      {
        TryTCPConnectIfNotYet();

        if (TcpClient == null)
        {
          _logger.Error("Not configured.");
          return;
        }

        if (TcpClient == null || !TcpClient.Connected)
        {
          _logger.Error("ConnErr");
          return;
        }

        // The socket is non-blocking after connect, so the method returns early here rather than
        // calling Receive with nothing pending.
        if (TcpClient.Client.Available == 0) return;

        int readBytes = 0;
        var b = new Byte[255];
        try
        {
          // Receive errors are swallowed and leave readBytes at 0, so nothing is handled this
          // tick.
          readBytes = TcpClient.Client.Receive(b);
        }
        catch (Exception)
        {
        }

        // Trims the 255-byte scratch array to what arrived; for example, a 12-byte read hands a
        // 12-byte array on.
        if (readBytes > 0) HandleIPDataReceived(b.Take(readBytes).ToArray());
      }
    }

    private bool HandleIPDataReceived(byte[] newData)
    {
      // The full history goes into _inputBuffer, but ParseDownBuffer receives only the bytes from
      // this read.
      if (_inputBuffer == null)
        _inputBuffer = newData;
      else
        _inputBuffer = _inputBuffer.Concat(newData).ToArray();

      try
      {
        ParseDownBuffer(newData);
      }
      catch (Exception ex)
      {
        _logger.Error("Problem parsing data from " + this.PortDescription, ex);

        if (Recovering)
          return false;
        else
          throw; //Retain the original stack trace.
      }

      return true;
    }


    /// <summary>
    /// Uses the same lock as the reader thread so that injected bytes are handled in sequence with
    /// real ones.
    /// </summary>
    public override bool SimulateReceive(byte[] bytes)
    {
      lock (_inputBufferLock)
      {
        return HandleIPDataReceived(bytes);
      }
    }


    public void SetIPSettings(IPComPortSettings s)
    {
      string oldPortDescription = PortDescription;
      Settings = s.TypedClone();

      // Without a client, the new settings are simply used at the next connect.
      if (TcpClient == null)
        return;

      bool setnewPort = Settings.PortDescription != oldPortDescription;

      ReallySetIPSettings(setnewPort, false);
    }

    protected void ReallySetIPSettings(bool portChanged, bool fromCreating)
    {
      // Reconnects only on a changed port, outside construction; the address comparison below can
      // then trigger a full ReInit.
      if (!fromCreating & portChanged)
      {
        ReallyCloseAndDispose();
        TryTCPConnectIfNotYet();
      }

      bool renewPort = false;
      IPEndPoint tcpEndPoint = (IPEndPoint)TcpClient.Client.RemoteEndPoint;
      if (tcpEndPoint == null || !tcpEndPoint.Address.ToString().SafeEquals(Settings.PortDescription))
      {
        renewPort = true;
      }


      if (!fromCreating & renewPort)
        ReInit();

    }

    public override void Dispose()
    {
      Dispose(true);
      GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
      if (Disposed) return;

      if (disposing)
      {
        // Dispose managed resources
        ShallBeOpen = false;
        lock (_inputBufferLock)
          ReallyCloseAndDispose();
      }

      Disposed = true;
    }

    /// <summary>
    /// Drops any existing client first. When the port should stay closed, it returns OK without
    /// reconnecting. Connect failures are logged inside TryTCPConnectIfNotYet, so this path still
    /// returns OK; only exceptions thrown elsewhere reach the catch.
    /// </summary>
    public override PortState ReInit()
    {
      lock (_inputBufferLock)
      {
        try
        {
          //Close and then open again if the port is physically open. This can happen in scenarios when the port changes its settings (e.g. IP address)
          if (TcpClient != null)
            ReallyCloseAndDispose();

          if (!ShallBeOpen)//We do not open the port, we just should have closed physically if open.
            return PortState.OK();

          _inputBuffer = null;

          TryTCPConnectIfNotYet();

          return PortState.OK();
        }
        catch (Exception ex)
        {
          _logger.Error("Problem reiniting port " + PortDescription, ex);

          try
          {
            ReallyCloseAndDispose();
          }
          catch (Exception ex2)
          {
            _logger.Error("Failed closing after error " + PortDescription, ex2);
          }

          if (Recovering)
            return PortState.Error("");
          else
          {
            throw;
          }
        }
      }
    }

    /// <summary>
    /// Keeps a client that reports Connected. A client that is not connected, or whose check
    /// throws, is closed and replaced. Blocking is switched on only around Connect, so the call
    /// waits for the handshake while later reads stay non-blocking. After a failed connect the
    /// unconnected client stays set, and the next tick retries.
    /// </summary>
    private void TryTCPConnectIfNotYet()
    {
      if (TcpClient != null)
      {
        try
        {
          var conn = TcpClient.Connected;
          if (conn)
            return;
        }
        catch (Exception)
        { }
        try
        {
          TcpClient.Close();
        }
        catch { }
        TcpClient = null;
      }


      {
        _logger.Debug(PortDescription + " - Creating port and connecting...");
        TcpClient = new System.Net.Sockets.TcpClient();
        TcpClient.Client.Blocking = false;
      }

      {
        _logger.Debug(PortDescription + " - (Re-)connecting to port...");
        try
        {
          TcpClient.Client.Blocking = true;

          TcpClient.Connect(Settings.DestinationHostOrIPAddress, Settings.DestinationPort.Value);
        }
        catch (Exception ex)
        {
          _logger.Error("Could not connect to " + PortDescription + ": " + ex.Flatten());
        }
        finally
        {
          TcpClient.Client.Blocking = false;
        }
      }
    }


    public override bool Send(IEnumerable<Byte> bytes)
    {
      return Send(bytes.ToArray());
    }

    /// <summary>
    /// Sends bytes to the connected device
    /// </summary>
    public override bool Send(Byte[] bytes)
    {
      // An empty array succeeds without touching the socket, even on a closed port.
      if (bytes.Length == 0)
        return true;

      // This throws whatever Recovering is, unlike the failures below.
      if (!ShallBeOpen)
      {
        throw new Exception("Port shall not be open!");
      }

      EnsurePortOpen();


      if (TcpClient == null)
      {
        _logger.Error("Problem writing to port " + PortDescription + ": Port not open.");
        if (Recovering)
          return false;
        else
          throw new Exception("Port not opened.");
      }


      try
      {
        TcpClient.Client.Send(bytes);

        // Notifies listeners only after the socket accepted the bytes.
        OnDataSend(bytes);

        return true;
      }
      catch (Exception ex)
      {
        _logger.Error("Problem writing to port " + PortDescription, ex);

        if (Recovering)
          return false;
        else
          throw; //Retain the original stack trace.
      }
    }

    public override bool Send(string text, Encoding encoding = null)
    {
      string toWrite = text;

      try
      {
        // A null encoding falls back to the port's Encoding.
        Byte[] b = (encoding??Encoding).GetBytes(toWrite);
        return Send(b);
      }
      catch (Exception ex)
      {
        _logger.Error("Problem converting \"" + text + "\" to byte[].", ex);
        throw;
      }
    }



    public override void Clear()
    {
      lock (_inputBufferLock)
      {
        if (!IsOpened)
          return;

        // Discards at most 255 pending bytes from the socket along with the whole input buffer.
        if (TcpClient.Available > 0)
        {
          var b = new Byte[255];
          TcpClient.Client.Receive(b);
        }

        _inputBuffer = null;
      }
    }


    public override PortState Open(bool ensureClosed = false)
    {
      // With ensureClosed set, opening twice is a logic error; otherwise Open is repeatable.
      if (ensureClosed && ShallBeOpen)
        throw new IXNODEXLogicException("IPComPort.Open() on an already open port");

      ShallBeOpen = true;
      return EnsurePortOpen();
    }

    private PortState EnsurePortOpen()
    {
      // Returns Error when closed, OK when already connected, and otherwise reconnects through
      // ReInit.
      if (!ShallBeOpen)
        return PortState.Error("");

      if (IsOpened)
        return PortState.OK();

      return ReInit();
    }
    public override void Close(bool holdPhyiscallyOpen)
    {
      _logger.Info("Closing port " + PortDescription + "(stay physically open = " + holdPhyiscallyOpen + ")");
      try
      {
        // The flag is cleared first, so the reader thread idles and Send throws even when the
        // socket is kept physically open.
        ShallBeOpen = false;

        if (!holdPhyiscallyOpen)
          lock (_inputBufferLock)
            ReallyCloseAndDispose();
      }
      catch (Exception ex)
      {
        _logger.Error("Problem closing port " + PortDescription, ex);

        if (Recovering)
          return;
        else
          throw;
      }
    }

    private void ReallyCloseAndDispose()
    {
      _logger.Info("Really closing port " + PortDescription);
      // Calling this again is harmless, because the client is nulled after closing.
      if (TcpClient != null)
      {
        TcpClient.Close();
        TcpClient.Dispose();
        TcpClient = null;
      }
    }

    public override string ToString()
    {
      return PortDescription;
    }
  }
}

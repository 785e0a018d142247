namespace torneTec.PlatformObjects.CAN
{
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Resources;
  using System.Runtime.InteropServices;
  using System.Windows.Forms;
  using torneTec.PlatformObjects.CAN.Resources;
  using torneTec.PlatformManagement.Automation;
  using torneTec.PlatformObjects.Common.Resources;
  using torneTec.PlatformObjects.UITypeEditors;
  using torneTec.Visualization;
  using torneTec.Visualization.PropertyGrid;
  using torneTec.Common.Automation;

  /// <summary>
  /// <para xml:lang="en">Instances of this class encapsulate CAN specific settings like baud rate for a device.</para>
  /// <para xml:lang="de">Instanzen dieser Klasse kapseln CAN-spezifische Einstellungen wie zum Beispiel die Baudrate für ein Gerät.</para>
  /// </summary>
  [ComDefaultInterface(typeof(IPmCANSettings))]
  [ClassInterface(ClassInterfaceType.AutoDispatch)]
  [TypeConverter(typeof(ExpandableObjectConverter))]
  [ComVisible(true)]
  public class PmCANSettings : IPmCANSettings, INotifyPropertyChanged
  {
    private const string DEV_PROP_BTR0 = "CANSettings_BTR0";
    private const string DEV_PROP_BTR1 = "CANSettings_BTR1";
    private const string DEV_PROP_EXTENSION_FOR_CONNECT = "__ForConnect";
    private const string DEV_PROP_CLOCK_FREQUENCY = "CANSettings_ClockFrequency";
    private const string DEV_PROP_FD_ENABLED = "CANSettings_FdEnabled";
    private const string DEV_PROP_FD_SAMPLES = "CANSettings_FdSamples";
    private const string DEV_PROP_FD_PRESCALER = "CANSettings_FdPrescaler";
    private const string DEV_PROP_FD_TSEG1 = "CANSettings_FdBitTimeSegment1";
    private const string DEV_PROP_FD_TSEG2 = "CANSettings_FdBitTimeSegment2";
    private const string DEV_PROP_FD_SJW = "CANSettings_FdSynchronizationJumpWidth";

    ///<summary>
    /// Clock frequency of the SJA1000 CAN controller.
    ///http://www.nxp.com/acrobat_download/datasheets/SJA1000_2.pdf
    ///</summary>
    private const int FREQUENCY_SJA1000 = 16000000; // 16 MHz

    private const int MIN_BAUDRATE_VALUE = 5000; // 5 kBit/s
    private const int MAX_BAUDRATE_VALUE = 1000000; // 1 MBit/s
    private const int PREFERRED_SAMPLE_POINT = 75; // 75 %

    private const string BAUDRATE_UNIT = "kBit/s";
    private const string CLOCK_FREQUENCY_UNIT = "MHz";
    private const string BTR_TIME_UNIT = "tq";
    private const string SAMPLE_POINT_UNIT = "%";

    public const string RESOURCES_NAMESPACE = "torneTec.PlatformObjects.CAN.Resources.CanResources";
    public const string RESOURCES_ASSEMBLY = "torneTec.PlatformBase";

    ///<summary>
    ///   Links to the device from this device properties
    ///</summary>
    private DeviceExtensionBase m_Platform;

    private STAInvoker m_STAInvoker = new STAInvoker();

    /// <summary>
    /// Set while several bit timing values are written in a row; the grid is then updated once
    /// by PerformBaudratePropertiesGuiUpdate.
    /// </summary>
    private bool m_SkipBaudratePropertiesGuiUpdate;

    /// <summary>
    /// <para xml:lang="en">Initializes a new instance of this class with the specified device instance.</para>
    /// <para xml:lang="de">Initialisiert eine neue Instanz dieser Klasse mit einer angegebenen Geräte-Instanz.</para>
    /// <param name="Platform"><para xml:lang="en">The associated device.</para>
    /// <para xml:lang="de">Das zugeordnete Gerät.</para></param>
    /// </summary>
    public PmCANSettings(torneTec.PlatformObjects.DeviceExtensionBase Platform)
    {
      this.m_Platform = Platform;
    }

    /// <summary>
    /// <para xml:lang="en">Returns the instance of the associated device.</para>
    /// <para xml:lang="de">Gibt die Instanz des zugeordneten Geräts zurück.</para>
    /// <returns>
    /// <para xml:lang="en">The currently connected device is returned.</para>
    /// <para xml:lang="de">Das aktuell verbundene Gerät wird zurückgegeben.</para>
    /// </returns>
    /// </summary>
    public torneTec.PlatformObjects.DeviceExtensionBase GetPlatform()
    {
      return this.m_Platform;
    }

    /// <summary>
    /// <para xml:lang="en">Represents the connection state of a device.</para>
    /// <para xml:lang="de">Stellt den Verbindungsstatus eines Gerätes dar.</para>
    /// </summary>
    [Browsable(false)]
    public ConnectionState ConnectionState
    {
      get
      {
        // This depends on the device given to the constructor. A null device fails here and in
        // every register access.
        return this.m_Platform.ConnectionState;
      }
    }

    #region IPmCANSettings Members

    /// <summary>
    /// <para xml:lang="en">Baud rate in bit/s.</para>
    /// <para xml:lang="de">Die Baudrate in Bit/s.</para> 
    /// </summary>
    /// <exception cref="System.ArgumentException">Value 0 for parameter BaudRate is invalid.</exception>
    /// <exception cref="System.Runtime.InteropServices.COMException">Writing property value failed.</exception>
    int IPmCANSettings.BaudRate
    {

      get
      {
        // COM callers may come in on any thread. The call is handed to the STA thread and this
        // same accessor runs again there.
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<int> StaCall = new STAInvoker.STACallWrapper<int>(() => ((IPmCANSettings)this).BaudRate);

          return this.m_STAInvoker.Call(StaCall);
        }
        else
        {
          int result;
          // The flag marks the call as coming from automation for as long as the inner property
          // runs. The setters check it to decide which grid names they report.
          using (AutomationFlag autoFlag = new AutomationFlag(true))
          {
            result = this.BaudRate;
          }

          return result;
        }
      }

      set
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapperVoid<int> StaCall = new STAInvoker.STACallWrapperVoid<int>(NewValue => ((IPmCANSettings)this).BaudRate = NewValue);
          this.m_STAInvoker.Call(StaCall, value);
        }
        else
        {
          using (AutomationFlag autoFlag = new AutomationFlag(true))
          {
            // The host may place a two-element array here: [bool allowed, string message]. A
            // change is refused only when allowed is false and a message is given. Any other shape
            // lets the change through.
            object[] Data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
            if ((Data != null) && (Data.Length == 2) && (Data[0] is bool) && (false == (bool)Data[0]))
            {
              string err = Data[1] as string;
              if (null != err)
              {
                throw new InvalidOperationException(err);
              }
            }
            this.BaudRate = value;
          }
        }
      }

    }

    /// <summary>
    /// <para xml:lang="en">BTR0 (Bit Timing Register 0).</para>
    /// <para xml:lang="de">BTR0 (Bit Timing Register 0).</para> 
    /// </summary>
    byte IPmCANSettings.BTR0
    {

      get
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<byte> StaCall = new STAInvoker.STACallWrapper<byte>(() => ((IPmCANSettings)this).BTR0);

          return this.m_STAInvoker.Call(StaCall);
        }
        else
        {
          byte result;
          using (AutomationFlag autoFlag = new AutomationFlag(true))
          {
            result = this.BTR0;
          }

          return result;
        }
      }

    }

    /// <summary>
    /// <para xml:lang="en">BTR1 (Bit Timing Register 1).</para>
    /// <para xml:lang="de">BTR1 (Bit Timing Register 1).</para> 
    /// </summary>
    byte IPmCANSettings.BTR1
    {

      get
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<byte> StaCall = new STAInvoker.STACallWrapper<byte>(() => ((IPmCANSettings)this).BTR1);

          return this.m_STAInvoker.Call(StaCall);
        }
        else
        {
          byte result;
          using (AutomationFlag autoFlag = new AutomationFlag(true))
          {
            result = this.BTR1;
          }

          return result;
        }
      }

    }

    /// <summary>
    /// <para xml:lang="en">Number of bit samples: one or three samples per bit.</para>
    /// <para xml:lang="de">Anzahl der Bit-Messungen, Werte: eine oder drei Messungen pro Bit.</para> 
    /// </summary>
    /// <exception cref="System.ArgumentException">Value 0 for parameter Samples is invalid.</exception>
    /// <exception cref="System.Runtime.InteropServices.COMException">Writing property value failed.</exception>
    CANSampleCount IPmCANSettings.Samples
    {

      get
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<CANSampleCount> StaCall = new STAInvoker.STACallWrapper<CANSampleCount>(() => ((IPmCANSettings)this).Samples);

          return this.m_STAInvoker.Call(StaCall);
        }
        else
        {
          CANSampleCount result;
          using (AutomationFlag autoFlag = new AutomationFlag(true))
          {
            result = this.Samples;
          }

          return result;
        }
      }

      set
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapperVoid<CANSampleCount> StaCall = new STAInvoker.STACallWrapperVoid<CANSampleCount>(NewValue => ((IPmCANSettings)this).Samples = NewValue);
          this.m_STAInvoker.Call(StaCall, value);
        }
        else
        {
          using (AutomationFlag autoFlag = new AutomationFlag(true))
          {
            // The same configuration gate as in the BaudRate setter. It must run before Samples
            // touches the device.
            object[] Data = AppDomain.CurrentDomain.GetData("torneTec.PlatformManagement.Automation.ConfigurationAllowed") as object[];
            if ((Data != null) && (Data.Length == 2) && (Data[0] is bool) && (false == (bool)Data[0]))
            {
              string err = Data[1] as string;
              if (null != err)
              {
                throw new InvalidOperationException(err);
              }
            }
            this.Samples = value;
          }
        }
      }

    }

    /// <summary>
    /// <para xml:lang="en">Position of the sample point (percent).</para>
    /// <para xml:lang="de">Position des Messzeit-Punktes in Prozent.</para> 
    /// </summary>
    int IPmCANSettings.SamplePoint
    {

      get
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<int> StaCall = new STAInvoker.STACallWrapper<int>(() => ((IPmCANSettings)this).SamplePoint);

          return this.m_STAInvoker.Call(StaCall);
        }
        else
        {
          int result;
          using (AutomationFlag autoFlag = new AutomationFlag(true))
          {
            result = this.SamplePoint;
          }

          return result;
        }
      }

    }

    /// <summary>
    /// <para xml:lang="en">Nominal bit time in tq units (time quantums).</para>
    /// <para xml:lang="de">Nominelle Bit-Zeit in tq Einheiten (time quantums).</para> 
    /// </summary>
    int IPmCANSettings.NominalBitTime
    {

      get
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<int> StaCall = new STAInvoker.STACallWrapper<int>(() => ((IPmCANSettings)this).NominalBitTime);

          return this.m_STAInvoker.Call(StaCall);
        }
        else
        {
          int result;
          using (AutomationFlag autoFlag = new AutomationFlag(true))
          {
            result = this.NominalBitTime;
          }

          return result;
        }
      }

    }

    /// <summary>
    /// <para xml:lang="en">Value for the prescaler.</para>
    /// <para xml:lang="de">Wert des Skalierungsfaktor.</para> 
    /// </summary>
    int IPmCANSettings.Prescaler
    {

      get
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<int> StaCall = new STAInvoker.STACallWrapper<int>(() => ((IPmCANSettings)this).Prescaler);

          return this.m_STAInvoker.Call(StaCall);
        }
        else
        {
          int result;
          using (AutomationFlag autoFlag = new AutomationFlag(true))
          {
            result = this.Prescaler;
          }

          return result;
        }
      }

    }

    /// <summary>
    /// <para xml:lang="en">Length of the synchronization jump width in tq units (time quantums).</para>
    /// <para xml:lang="de">Länge der Synchronisation Sprungbreite in tq-Einheiten (time quantums).</para> 
    /// </summary>
    int IPmCANSettings.SynchronizationJumpWidth
    {

      get
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<int> StaCall = new STAInvoker.STACallWrapper<int>(() => ((IPmCANSettings)this).SynchronizationJumpWidth);

          return this.m_STAInvoker.Call(StaCall);
        }
        else
        {
          int result;
          using (AutomationFlag autoFlag = new AutomationFlag(true))
          {
            result = this.SynchronizationJumpWidth;
          }

          return result;
        }
      }

    }

    /// <summary>
    /// <para xml:lang="en">Length of bit timing segment 1 in tq units (time quantums).</para>
    /// <para xml:lang="de">Länge des Bit Zeitsegment 1 in tq-Einheiten (time quantums).</para> 
    /// </summary>
    int IPmCANSettings.BitTimeSegment1
    {

      get
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<int> StaCall = new STAInvoker.STACallWrapper<int>(() => ((IPmCANSettings)this).BitTimeSegment1);

          return this.m_STAInvoker.Call(StaCall);
        }
        else
        {
          int result;
          using (AutomationFlag autoFlag = new AutomationFlag(true))
          {
            result = this.BitTimeSegment1;
          }

          return result;
        }
      }

    }

    /// <summary>
    /// <para xml:lang="en">Length of bit timing segment 2 in tq units (time quantums).</para>
    /// <para xml:lang="de">Länge des Bit Zeitsegment 2 in tq-Einheiten (time quantums).</para> 
    /// </summary>
    int IPmCANSettings.BitTimeSegment2
    {

      get
      {
        if (this.m_STAInvoker.InvokeRequired)
        {
          STAInvoker.STACallWrapper<int> StaCall = new STAInvoker.STACallWrapper<int>(() => ((IPmCANSettings)this).BitTimeSegment2);

          return this.m_STAInvoker.Call(StaCall);
        }
        else
        {
          int result;
          using (AutomationFlag autoFlag = new AutomationFlag(true))
          {
            result = this.BitTimeSegment2;
          }

          return result;
        }
      }

    }

    /// <summary>
    /// <para xml:lang="en">Sets the registers BTR0 and BTR1 the same time. A call
    /// effects an communication interruption of minimum 27 µs while the BTR
    /// is set.</para>
    /// <para xml:lang="de">Setzt die Bittiming-Register BTR0 und BTR1 gleichzeitig. Während
    /// des Setzen der Register wird der CAN-Netzwerkverkehr für mindestens 27 µs
    /// unterbrochen.</para> 
    /// <param name="BTR0"><para xml:lang="en">BTR0 (Bit Timing Register 0).</para>
    /// <para xml:lang="de">BTR0 (Bit Timing Register 0).</para></param>
    /// <param name="BTR1"><para xml:lang="en">BTR1 (Bit Timing Register 1).</para>
    /// <para xml:lang="de">BTR1 (Bit Timing Register 1).</para></param>
    /// </summary>
    /// <exception cref="System.ArgumentException">Parameter invalid.</exception>
    /// <exception cref="System.Runtime.InteropServices.COMException">Error while writing network data.</exception>
    void IPmCANSettings.SetBitTimingRegister(byte BTR0, byte BTR1)
    {
      if (this.m_STAInvoker.InvokeRequired)
      {
        STAInvoker.STACallWrapperVoid<byte, byte> StaCall = new STAInvoker.STACallWrapperVoid<byte, byte>((NewBTR0, NewBTR1) => ((IPmCANSettings)this).SetBitTimingRegister(NewBTR0, NewBTR1));
        this.m_STAInvoker.Call(StaCall, BTR0, BTR1);
      }
      else
      {
        using (AutomationFlag autoFlag = new AutomationFlag(true))
        {
          // This goes straight to SetBitTimingRegister, so the device must be disconnected and the
          // pair must be valid.
          this.SetBitTimingRegister(BTR0, BTR1);
        }
      }
    }

    #endregion

    #region INotifyPropertyChanged Members

    /// <summary>
    /// <para xml:lang="en">Occurs when a property value changes.</para>
    /// <para xml:lang="de">Tritt auf, wenn sich ein Eigenschaftswert der <see cref="PmCANSettings">PmCANSettings</see>-Klasse ändert.</para>
    /// </summary>
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    #endregion

    #region device property interface

    /// <summary>
    /// <para xml:lang="en">Reads the value of the BTR0 device property.</para>
    /// <para xml:lang="de">Liest den Wert der BTR0-Geräte-Eigenschaft.</para> 
    /// <param name="BTR0"><para xml:lang="en">The read value of the device property.</para>
    /// <para xml:lang="de">Der gelesene Wert der Geräte-Eigenschaft.</para></param>
    /// <returns>
    /// <para xml:lang="en">True if the value was read.</para>
    /// <para xml:lang="de">True, wenn der Wert gelesen wurde.</para>
    /// </returns>
    /// </summary>
    public bool ReadBTR0(out int BTR0)
    {
      string Command = "";
      object Value = null;
      bool Result = false;

      BTR0 = 0;

      // Read from the same property that WriteBTR0 writes.
      Command = DEV_PROP_BTR0;

      Result = this.m_Platform.GetDevicePropertyValue(Command, out Value);

      if (Result)
      {
        // The device property must hold a boxed int. Any other type makes the unboxing cast throw.
        BTR0 = (int)Value;
      }

      return Result;
    }

    /// <summary>
    /// <para xml:lang="en">Writes the value of the BTR0 device property.</para>
    /// <para xml:lang="de">Schreibt den Wert der BTR0-Geräte-Eigenschaft.</para> 
    /// <param name="BTR0"><para xml:lang="en">The value to write.</para>
    /// <para xml:lang="de">Der Wert, der geschrieben werden soll.</para></param>
    /// <returns>
    /// <para xml:lang="en">True if the value was written completely.</para>
    /// <para xml:lang="de">True, wenn der Wert vollständig geschrieben wurde.</para>
    /// </returns>
    /// </summary>
    public bool WriteBTR0(int BTR0)
    {
      object Value = null;
      bool Result = false;

      Value = BTR0;
      Result = this.m_Platform.SetDevicePropertyValue(DEV_PROP_BTR0, Value);

      return Result;
    }

    /// <summary>
    /// <para xml:lang="en">Reads the value of the BTR1 device property.</para>
    /// <para xml:lang="de">Liest den Wert der BTR1-Geräte-Eigenschaft.</para> 
    /// <param name="BTR1"><para xml:lang="en">The read value of the device property.</para>
    /// <para xml:lang="de">Der gelesene Wert der Geräte-Eigenschaft.</para></param>
    /// <returns>
    /// <para xml:lang="en">True if the value was read.</para>
    /// <para xml:lang="de">True, wenn der Wert gelesen wurde.</para>
    /// </returns>
    /// </summary>
    public bool ReadBTR1(out int BTR1)
    {
      string Command = "";
      object Value = null;
      bool Result = false;

      BTR1 = 0;

      Command = DEV_PROP_BTR1;

      Result = this.m_Platform.GetDevicePropertyValue(Command, out Value);

      if (Result)
      {
        BTR1 = (int)Value;
      }

      return Result;
    }

    /// <summary>
    /// <para xml:lang="en">Writes the value of the BTR1 device property.</para>
    /// <para xml:lang="de">Schreibt den Wert der BTR1-Geräte-Eigenschaft.</para> 
    /// <param name="BTR1"><para xml:lang="en">The value to write.</para>
    /// <para xml:lang="de">Der Wert, der geschrieben werden soll.</para></param>
    /// <returns>
    /// <para xml:lang="en">True if the value was written completely.</para>
    /// <para xml:lang="de">True, wenn der Wert vollständig geschrieben wurde.</para>
    /// </returns>
    /// </summary>
    public bool WriteBTR1(int BTR1)
    {
      object Value = null;
      bool Result = false;

      Value = BTR1;
      Result = this.m_Platform.SetDevicePropertyValue(DEV_PROP_BTR1, Value);

      return Result;
    }

    #endregion

    #region utility functions

    /// <summary>
    /// <para xml:lang="en">Raises the PropertyChanged.</para>
    /// <para xml:lang="de">Löst die PropertyChanged aus.</para> 
    /// </summary>
    public void UpdateXGridProperty(string InterfacePropertyName)
    {
      // PropertyChanged is null, if there are no subscribers.
      if (this.PropertyChanged != null)
      {
        // The names raised here must match the property names exactly, or the grid does not
        // refresh that row.
        this.PropertyChanged(this, new PropertyChangedEventArgs(InterfacePropertyName));
      }
    }

    #endregion

    #region members of bit timing types

    ///<summary>
    ///   Calculates bit timing data for the specified BTR-value.
    ///   @param BTR0 Value of register BTR0
    ///   @param BTR1 Value of register BTR1
    ///   @return Bit timing data structure
    ///
    ///   @note SJW, BRP and TSEG1 may have only the values 1..4,
    ///   or 1..64, or 1..16, TSEG2: 1..8
    ///</summary>
    public static BTRData GetBTRData(int BTR0, int BTR1)
    {
      BTRData Result = new BTRData();

      Result.BTR0 = BTR0;
      Result.BTR1 = BTR1;
      // Bit layout: BTR0 = SJW in bits 7..6 and BRP in bits 5..0. BTR1 = SAM in bit 7, TSEG2 in
      // bits 6..4 and TSEG1 in bits 3..0. Each field is stored minus one. Example: BTR0 0x40 gives
      // SJW 2 and BRP 1.
      Result.SJW = 1 + ((Result.BTR0 & 0xC0) >> 6);
      Result.BRP = 1 + ((Result.BTR0 & 0x3F));
      Result.SAM = ((Result.BTR1 & 0x80) >> 7);
      Result.TSEG1 = 1 + ((Result.BTR1 & 0x0F));
      Result.TSEG2 = 1 + ((Result.BTR1 & 0x70) >> 4);

      // The leading 1 is the sync segment. Example for 0x40/0x14: TSEG1 5, TSEG2 2, so the nominal
      // bit time is 8 tq and the rate is 16000000 / (2*1*8) = 1000000 bit/s.
      Result.NominalBitTime = 1 + Result.TSEG1 + Result.TSEG2;
      Result.BaudRate = FREQUENCY_SJA1000 / (2 * Result.BRP * Result.NominalBitTime);
      Result.SampleCount = (0 == Result.SAM ? CANSampleCount.One : CANSampleCount.Three);
      // The sample point lies after sync + TSEG1, in whole percent rounded down. For 0x40/0x14
      // that is 6*100/8 = 75. For 0x71/0x1C it is 14*100/16 = 87.
      Result.SamplePoint = ((1 + Result.TSEG1) * 100) / Result.NominalBitTime;

      Result.IsValid = false;
      // Rules for a valid combination: TSEG2 is at least 2, the bit time is 8..25 tq, and SJW is
      // no longer than either segment. The result is filled in even when these rules fail, so
      // callers must check IsValid.
      if ((2 <= Result.TSEG2) && (8 <= Result.NominalBitTime) && (25 >= Result.NominalBitTime) && (Result.SJW <= System.Math.Min(Result.TSEG1, Result.TSEG2)))
      {
        Result.IsValid = true;
      }

      return Result;
    }

    /// <summary>
    /// Gets a list of all possible baud rates.
    /// </summary>
    private static bool GetPossibleBaudRates(ref List<int> PossibleBaudRates)
    {
      Dictionary<int, int> PossibleBaudRateDictionary = new Dictionary<int, int>();
      PossibleBaudRateDictionary.Clear();

      // BTR0 only up to 0x3F, which means SJW is always 1. BTR1 only up to 0x7F, which means SAM
      // is always 0. Neither field changes the baud rate, so every reachable rate is still found.
      for (int btr0 = 0; btr0 <= 0x3F; btr0++)
      {
        for (int btr1 = 0; btr1 <= 0x7F; btr1++)
        {
          BTRData Data = GetBTRData(btr0, btr1);
          if (Data.IsValid)
          {
            // The dictionary is used as a set of rates. The counts are collected but never read.
            if (PossibleBaudRateDictionary.ContainsKey(Data.BaudRate))
            {
              PossibleBaudRateDictionary[Data.BaudRate] += 1;
            }
            else
            {
              PossibleBaudRateDictionary.Add(Data.BaudRate, 1);
            }
          }
        }
      }

      PossibleBaudRates.Clear();
      // Dictionary key order is not defined, so the list is not sorted.
      PossibleBaudRates.AddRange(PossibleBaudRateDictionary.Keys);

      if (0 >= PossibleBaudRates.Count)
      {
        return false;
      }

      return true;
    }

    /// <summary>
    /// Gets a list of predefined baud rates.
    /// </summary>
    /// <returns>The predefined baud rates.</returns>
    public static List<int> GetPredefinedBaudRates()
    {
      // See Table B.1 in ISO 11898-2:2003(E)
      List<int> Result = new List<int>();
      Result.Clear();
      // Rates are listed in falling order, starting with the upper limit.
      Result.AddRange(new int[] { MAX_BAUDRATE_VALUE, 500000, 250000, 125000, 100000, 50000, 20000, 10000 });
      return Result;
    }

    /// <summary>
    /// Changes the specified baud rate i range if necessary.
    /// </summary>
    /// <param name="BaudRate">In: the baud rate to check.
    /// Out: the baud rate which is in range.</param>
    /// <returns>True if a valid baud rate was determined, false otherwise</returns>
    public static bool CorrectBaudRate(ref int BaudRate)
    {
      bool corrected = false;

      // Values outside 5 kBit/s..1 MBit/s are clamped to the nearest limit and reported as
      // corrected, without searching.
      if (MIN_BAUDRATE_VALUE > BaudRate)
      {
        BaudRate = MIN_BAUDRATE_VALUE;
        corrected = true;
      }
      else if (MAX_BAUDRATE_VALUE < BaudRate)
      {
        BaudRate = MAX_BAUDRATE_VALUE;
        corrected = true;
      }
      else
      {
        List<int> PossibleBaudRates = new List<int>();
        // Within range, the result is false only if no valid combination exists at all. An exact
        // hit and a replaced value both return true.
        corrected = GetPossibleBaudRates(ref PossibleBaudRates);

        if (corrected)
        {
          int MinimumDiff = int.MaxValue;
          bool ValueFound = false;
          foreach (int PossibleBaudRate in PossibleBaudRates)
          {
            if (PossibleBaudRate == BaudRate)
            {
              ValueFound = true;
              corrected = true;
              break;
            }
            if (System.Math.Abs(MinimumDiff - BaudRate) > System.Math.Abs(PossibleBaudRate - BaudRate))
            {
              MinimumDiff = PossibleBaudRate;
            }
          }
          if (!ValueFound)
          {
            BaudRate = MinimumDiff;
            corrected = true;
          }
        }
      }
      return corrected;
    }

    /// <summary>
    /// Gets all possible bit timing register (BTR) combinations for the specified baud rate and sample count.
    /// </summary>
    /// <param name="BaudRate">The baud rate.</param>
    /// <param name="SampleCount">The sample count.</param>
    /// <param name="PossibleBTRs">In: the list to use for the result.
    /// Out: the possible bit timing register combinations.</param>
    public static bool GetPossibleBTRs(int BaudRate, CANSampleCount SampleCount, ref List<BTRData> PossibleBTRs)
    {
      // SAM sits in bit 7 of BTR1. Letting btr1 run from 0x00..0x7F or from 0x80..0xFF keeps only
      // register values whose SAM matches the sample count asked for.
      int SAM = (SampleCount == CANSampleCount.One) ? 0 : 0x80;
      int btr1Min = SAM;
      int btr1Max = 0x7F | SAM;

      PossibleBTRs.Clear();
      for (int btr0 = 0; btr0 <= 0xFF; btr0++)
      {
        for (int btr1 = btr1Min; btr1 <= btr1Max; btr1++)
        {
          BTRData CurrData = GetBTRData(btr0, btr1);
          // The rate must match exactly in integer bit/s. A rate that is only reachable through
          // rounding gives no entries.
          if (CurrData.IsValid && (BaudRate == CurrData.BaudRate))
          {
            PossibleBTRs.Add(CurrData);
          }
        }
      }

      // False means the list is empty. The list passed in is always cleared first.
      return (0 < PossibleBTRs.Count);
    }

    ///<summary>
    ///   Finds the best bit timing data from a list of all possible combinations.
    ///
    ///   @param PossibleBTRs A list of all possible bit timing register combinations
    ///   @param BestBTR If result is true then this structure is filled with result data. Otherwise not.
    ///
    ///   @return bool True if a best value was found, otherwise false.
    ///
    /// @par Algorithm
    ///   One SJW: The SJW SHOULD be adjusted as a integer multiple of 2xTq (here: BRP).
    ///   To achieve an optimal periodicity of the signal, the length of the time segments
    ///   SHOULD be adjusted to obtain the bit duration length of nominal bit time as evenly as possible. They SHOULD be equal.
    ///
    ///   @note Sample Point SHOULD be in the range 75%...85%.
    ///</summary>
    private static bool FindBestBTR(List<BTRData> PossibleBTRs, ref BTRData BestBTR)
    {
      bool Result = false;

      // Any BTR combination found?
      if (0 < PossibleBTRs.Count)
      {
        // One entry per whole-percent sample point. Combinations with the same sample point
        // compete for that entry.
        Dictionary<int, BTRData> BTRDictionary = new Dictionary<int, BTRData>();
        {
          BTRDictionary.Clear();

          // Store the previously calculated BTRs in a dictionary
          // using the sample points as keys
          BTRData CurrData;
          int CurrSamplePoint;
          foreach (BTRData Data in PossibleBTRs)
          {
            CurrSamplePoint = Data.SamplePoint;
            if (BTRDictionary.ContainsKey(CurrSamplePoint))
            {
              CurrData = BTRDictionary[CurrSamplePoint];
              // Selection criteria:
              // 1. Sum of TS1 and TS2 is smaller
              // 2. Sum of TS1 and TS2 is equal, but SWJ=2 instead of 1
              if ((CurrData.NominalBitTime > Data.NominalBitTime) || ((CurrData.NominalBitTime == Data.NominalBitTime) && (2 == Data.SJW)))
              {
                BTRDictionary[CurrSamplePoint] = Data;
              }
            }
            else
            {
              BTRDictionary.Add(CurrSamplePoint, Data);
            }
          }

          if (0 < BTRDictionary.Count)
          {
            // Find entry closest to the preferred sample point of 75 %
            if (BTRDictionary.ContainsKey(PREFERRED_SAMPLE_POINT))
            {
              BestBTR = BTRDictionary[PREFERRED_SAMPLE_POINT];
              Result = true;
            }
            else
            {
              int SearchSkipped;
              // The search widens one percent at a time, up to 74 either way. At each step above
              // 75 % is tried before below, so 76 % beats 74 %.
              for (int SearchDeviation = 1;SearchDeviation < System.Math.Max(PREFERRED_SAMPLE_POINT, (100 - PREFERRED_SAMPLE_POINT));SearchDeviation++)
              {
                SearchSkipped = PREFERRED_SAMPLE_POINT + SearchDeviation;
                if (BTRDictionary.ContainsKey(SearchSkipped))
                {
                  BestBTR = BTRDictionary[SearchSkipped];
                  Result = true;
                  break;
                }
                SearchSkipped = PREFERRED_SAMPLE_POINT - SearchDeviation;
                if (BTRDictionary.ContainsKey(SearchSkipped))
                {
                  BestBTR = BTRDictionary[SearchSkipped];
                  Result = true;
                  break;
                }
              }
            }
          }
        }
      }

      return Result;
    }

    /// <summary>
    /// Gets the most suitable bit timing register (BTR) combination for the specified baud rate and sample count.
    /// </summary>
    /// <param name="BaudRate">The baud rate.</param>
    /// <param name="SampleCount">The sample count.</param>
    /// <param name="BestBTR">In: the BTRData instance for the result.
    /// Out: the bit timing register combination.</param>
    public static bool GetBestBTR(int BaudRate, CANSampleCount SampleCount, ref BTRData BestBTR)
    {
      int CheckedBaudRate = BaudRate;
      bool Result = false;
      // The search runs on the corrected rate, so a caller asking for an odd value may get the
      // nearest reachable one, not an error.
      Result = CorrectBaudRate(ref CheckedBaudRate);
      if (Result)
      {
        int SAM = (SampleCount == CANSampleCount.One) ? 0 : 0x80;
        // Some special BTR values
        // Source : "Dokumentation: Optimale CAN Bittiming Register Kombination durch Baudraten-optimierung" PT/EC de, 26. Februar 2003
        switch (CheckedBaudRate)
        {
          case 10000:
            BestBTR = GetBTRData(0x71, (0x1C | SAM)); // = 10.0 kBaud
            Result = true;
            break;
          case 20000:
            BestBTR = GetBTRData(0x71, (0x14 | SAM)); // = 20.0 kBaud
            Result = true;
            break;
          case 50000:
            BestBTR = GetBTRData(0x53, (0x14 | SAM)); // = 50.0 kBaud
            Result = true;
            break;
          case 100000:
            BestBTR = GetBTRData(0x49, (0x14 | SAM)); // = 100.0 kBaud
            Result = true;
            break;
          case 125000:
            BestBTR = GetBTRData(0x47, (0x14 | SAM)); // = 125.0 kBaud
            Result = true;
            break;
          case 250000:
            BestBTR = GetBTRData(0x43, (0x14 | SAM)); // = 250.0 kBaud
            Result = true;
            break;
          case 500000:
            BestBTR = GetBTRData(0x41, (0x14 | SAM)); // = 500.0 kBaud
            Result = true;
            break;
          case 1000000:
            BestBTR = GetBTRData(0x40, (0x14 | SAM)); // = 1000.0 kBaud, 1Mbit/s
            Result = true;
            break;
          default:
            // Only rates without a fixed pair reach the full register search.
            List<BTRData> PossibleBTRs = new List<BTRData>();
            Result = GetPossibleBTRs(CheckedBaudRate, SampleCount, ref PossibleBTRs);
            if (Result)
            {
              Result = FindBestBTR(PossibleBTRs, ref BestBTR);
            }
            break;
        }

        if (Result)
        {
          // A combination is returned only if it passes the validity rules of GetBTRData. The
          // fixed pairs are checked here as well.
          Result = BestBTR.IsValid;
        }
      }

      return Result;
    }

    /// <summary>
    /// <para xml:lang="en">Converts the internal representation of a baud rate into a string.</para>
    /// <para xml:lang="de">Konvertiert die interne Darstellung einer Baudrate in einen String.</para> 
    /// <param name="BaudRate"><para xml:lang="en">Baud rate in bit/s</para>
    /// <para xml:lang="de">Die Baudrate in Bit/s</para></param>
    /// <param name="AppendUnit"><para xml:lang="en">Specifies if a unit should be appended to the baud rate string or not.</para>
    /// <para xml:lang="de">Gibt an, ob ein Einheitsname an die Baudratenzeichenfolge angehängt werden soll oder nicht.</para></param>
    /// <returns>
    /// <para xml:lang="en">The baud rate string.</para>
    /// <para xml:lang="de">Die Baudratenzeichenfolge.</para>
    /// </returns>
    /// </summary>
    public static string BaudRateToString(int BaudRate, bool AppendUnit)
    {
      // The value is turned into kBit/s by putting a point three digits from the right. Examples:
      // 125000 gives "125", 33333 gives "33.333", 500 stays "500".
      string TempString = string.Format("{0}", BaudRate);

      if (3 < TempString.Length)
      {
        // Use ISO-Format (only this is allowed by the MSDN documentation for the resource string index)
        int Position = TempString.Length - 3; // Value is only 3 chars long, because of check above
        string PreCommaPart = TempString.Substring(0, Position);
        string PostCommaPart = TempString.Substring(Position);

        // Check if the value has NO fraction
        if ("000" == PostCommaPart)
        {
          TempString = PreCommaPart;
        }
        else
        {
          TempString = string.Format("{0}.{1}", PreCommaPart, PostCommaPart);
        }
      }

      if (AppendUnit)
      {
        TempString += string.Format(" {0}", BAUDRATE_UNIT);
      }

      return TempString;
    }

    /// <summary>
    /// <para xml:lang="en">Converts a string into the internal representation of a baud rate.</para>
    /// <para xml:lang="de">Konvertiert eine Zeichenfolge in die interne Darstellung einer Baudrate.</para> 
    /// <param name="BaudRateString"><para xml:lang="en">The baud rate string.</para>
    /// <para xml:lang="de">Die Baudratenzeichenfolge.</para></param>
    /// <returns>
    /// <para xml:lang="en">Baud Rate as integer.</para>
    /// <para xml:lang="de">Die Baudrate als Ganzzahl.</para>
    /// </returns>
    /// </summary>
    public static int BaudRateFromString(string BaudRateString)
    {
      string TempString = "";
      int BaudRate = 0;

      // Filter all but digits and some extra chars (e.g. .,)
      // which are allowed only at one place within the rest of the string
      CharEnumerator CharEnum = BaudRateString.GetEnumerator();
      bool DigitFound = false;
      bool ExtraCharFound = false;
      {
        // Leading text before the first digit is skipped. After the first digit, only one '.' or
        // ',' is accepted, and any other character ends the scan. So "62,5 kBit/s" gives "62.5".
        while (CharEnum.MoveNext())
        {
          if (char.IsDigit(CharEnum.Current))
          {
            TempString += CharEnum.Current;
            DigitFound = true;
          }
          else if ((('.' == CharEnum.Current) || (',' == CharEnum.Current)) && DigitFound && (!ExtraCharFound))
          {
            TempString += ".";
            ExtraCharFound = true;
          }
          else if (DigitFound)
          {
            // Finish filtering
            break;
          }
        }
      }

      // Filtering has already put a point only after a digit.
      TempString.Trim(new Char[] { '.' });

      // The input is read as kBit/s and turned into bit/s. The fraction is padded or cut to three
      // digits, so "62.5" gives 62500 and "125" gives 125000.
      int ExtraCharIndex = TempString.IndexOf('.');
      if (0 <= ExtraCharIndex)
      {
        string PreExtraCharPart = TempString.Substring(0, ExtraCharIndex);
        string PostExtraCharPart = TempString.Substring(ExtraCharIndex + 1);

        for (; 3 > PostExtraCharPart.Length; PostExtraCharPart += '0')
        {
          // Empty loop, just extend the post comma value by zeros
        }

        TempString = PreExtraCharPart + PostExtraCharPart.Substring(0, 3);
      }
      else
      {
        TempString += "000";
      }

      // A string with no digits ends as "000", so it is parsed as 0. Any rate is at most 7 digits,
      // which caps the result at 9999999. A result of 0 is later clamped to 5000 by
      // CorrectBaudRate.
      if (0 == TempString.Length)
      {
        TempString = "0";
      }
      else if (7 < TempString.Length)
      {
        TempString = TempString.Substring(0, 7);
      }

      // The parse result is not checked. If parsing fails, BaudRate is 0.
      int.TryParse(TempString, System.Globalization.NumberStyles.Integer, null, out BaudRate);

      return BaudRate;
    }

    /// <summary>
    /// Converts the specified bit timing register value into a string.
    /// </summary>
    /// <param name="BTRValue">The bit timing register value.</param>
    public static string BTRToString(int BTRValue)
    {
      return string.Format("0x{0:X2}", BTRValue);
    }

    /// <summary>
    /// Converts the specified bit timing time value into a string.
    /// </summary>
    /// <param name="TimeValue">The time value.</param>
    public static string BTRTimeToString(int TimeValue)
    {
      return string.Format("{0} {1}", TimeValue, BTR_TIME_UNIT);
    }

    /// <summary>
    /// Converts the specified sample point value into a string.
    /// </summary>
    /// <param name="SamplePointValue">The sample point value.</param>
    public static string SamplePointToString(int SamplePointValue)
    {
      return string.Format("{0}{1}", SamplePointValue, SAMPLE_POINT_UNIT);
    }

    #endregion

    #region properties Baud Rate

    [Browsable(false)]
    public int BaudRate
    {
      get
      {
        // The baud rate is never stored. It is always worked out again from the two registers read
        // from the device, at the stored clock (16 MHz where the device holds none), so it shows
        // what the hardware holds, rounded down by the integer division.
        BTRData Data = GetBTRData(this.BTR0, this.BTR1);
        return CalculateBaudrate(this.m_Platform.IsDeviceProperty(DEV_PROP_CLOCK_FREQUENCY) ? this.ClockFrequency : FREQUENCY_SJA1000, Data.BRP, Data.NominalBitTime);
      }

      set
      {
        // This must run before any register is written. The timing may only change while the
        // device is disconnected.
        this.m_Platform.CheckDeviceStateDisconnected();

        BTRData Data;
        bool Result = false;
        BTRData.InitData(out Data);
        int Clock = this.m_Platform.IsDeviceProperty(DEV_PROP_CLOCK_FREQUENCY) ? this.ClockFrequency : FREQUENCY_SJA1000;
        BitTimingParameters Parameters = new BitTimingParameters();

        // The current sample count is passed on so that the SAM bit chosen for the new timing
        // keeps its value. At 16 MHz the fixed pairs and the rounding of GetBestBTR apply; at
        // another stored clock the registers are searched at that clock, as the getter reads them.
        Result = (FREQUENCY_SJA1000 == Clock) ? GetBestBTR(value, this.Samples, ref Data) : GetBestBitTimingParameters(Clock, value, this.Samples, ref Parameters);
        if (Result)
        {
          if (FREQUENCY_SJA1000 != Clock)
          {
            Data = GetBTRData(CalculateBTR0(Parameters.SJW, Parameters.BRP), CalculateBTR1(Parameters.SAM, Parameters.TSEG1, Parameters.TSEG2));
          }
          SetBitTimingRegister((byte)Data.BTR0, (byte)Data.BTR1);
        }
        else
        {
          throw new ArgumentException();
        }

        // Under automation the property grid did not start the change itself, so it is told about
        // the display string as well. SetBitTimingRegister has already raised these same names
        // once. The second round is harmless, because listeners only re-read the values.
        if (AutomationFlag.IsAutomated)
        {
          UpdateXGridProperty("BaudRateForPropertyGrid");
        }
        UpdateXGridProperty("BTRsForPropertyGrid");
        UpdateXGridProperty("Prescaler");
        UpdateXGridProperty("BitTimeSegment1ForPropertyGrid");
        UpdateXGridProperty("BitTimeSegment2ForPropertyGrid");
        UpdateXGridProperty("SynchronizationJumpWidthForPropertyGrid");
        UpdateXGridProperty("NominalBitTimeForPropertyGrid");
        UpdateXGridProperty("SamplePointForPropertyGrid");
      }
    }

    [Unit(BAUDRATE_UNIT)]
    [SortOrder(-2)]
    [LocalizableDisplayNameAttribute("Property_CANSettings_BaudRate_DisplayString",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [LocalizableDescriptionAttribute("Property_CANSettings_BaudRate_Description",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [HelpID(50343987)]
    [Editor(typeof(DSCANBaudRateSelectionTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    [DependencyInvokeBinding("ConnectionState", ConnectionState.Connected)]
    public string BaudRateForPropertyGrid
    {
      get
      {
        return BaudRateToString(BaudRate, false);
      }

      set
      {
        BaudRate = BaudRateFromString(value);
      }
    }
    #endregion
    #region properties Samples

    [SortOrder(-3)]
    [LocalizableDisplayNameAttribute("Property_CANSettings_Samples_DisplayString",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [LocalizableDescriptionAttribute("Property_CANSettings_Samples_Description",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [HelpID(50343988)]
    [DependencyInvokeBinding("ConnectionState", ConnectionState.Connected)]
    public CANSampleCount Samples
    {
      get
      {
        return GetBTRData(this.BTR0, this.BTR1).SampleCount;
      }

      set
      {
        this.m_Platform.CheckDeviceStateDisconnected();
        // Casts from COM can carry undefined enum numbers. They are refused before any register is
        // touched.
        if (!Enum.IsDefined(typeof(CANSampleCount), value))
        {
          throw new ArgumentException();
        }

        // Only bit 7 of BTR1 (SAM) is changed. The segment bits stay as they are, so the baud rate
        // does not change. Only BTR1 is written, and BTR0 is left alone.
        int NewBTR1 = this.BTR1;
        bool Result = false;
        if (CANSampleCount.One == value)
        {
          NewBTR1 &= ~0x80;
        }
        else
        {
          NewBTR1 |= 0x80;
        }

        // This write goes straight to the device property. It skips the validity check in
        // SetBitTimingRegister, because SAM is not part of that check.
        Result = WriteBTR1(NewBTR1);

        if (!Result)
        {
          throw new COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
        }

        if (AutomationFlag.IsAutomated)
        {
          UpdateXGridProperty("Samples");
        }
        UpdateXGridProperty("BTRsForPropertyGrid");
      }
    }
    #endregion
    #region properties BTR0

    [Browsable(false)]
    public byte BTR0
    {
      get
      {
        int BTR0Send;

        bool Result = false;
        Result = this.ReadBTR0(out BTR0Send);

        if (!Result)
        {
          throw new COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
        }

        // The cast keeps only the low 8 bits of the device value.
        return (byte)BTR0Send;
      }
    }

    #endregion
    #region properties BTR1

    [Browsable(false)]
    public byte BTR1
    {
      get
      {
        int BTR1Send;

        bool Result = false;
        Result = this.ReadBTR1(out BTR1Send);

        if (!Result)
        {
          throw new COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
        }

        return (byte)BTR1Send;
      }
    }
    #endregion
    #region property BTRs for PropertyGrid

    [SortOrder(-4)]
    [DependencyInvokeBinding("ConnectionState", ConnectionState.Connected)]
    [LocalizableDisplayNameAttribute("Property_CANSettings_BTRs_DisplayString",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [LocalizableDescriptionAttribute("Property_CANSettings_BTRs_Description", RESOURCES_NAMESPACE, RESOURCES_ASSEMBLY)]
    [HelpID(50343989)]
    [Editor(typeof(DSCANSettingsBTRTypeEditor), typeof(System.Drawing.Design.UITypeEditor))]
    public BTRPropertiesData BTRsForPropertyGrid
    {
      get
      {
        // A snapshot taken at read time. It holds both register values and a reference back to
        // these settings.
        return new BTRPropertiesData(this, this.BTR0, this.BTR1);
      }
    }

    #endregion
    #region property Prescaler

    [LocalizableDisplayNameAttribute("Property_CANSettings_BRP_DisplayString",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [SortOrder(-5)]
    [LocalizableDescriptionAttribute("Property_CANSettings_BRP_Description",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [HelpID(50343990)]
    public int Prescaler
    {
      get
      {
        return GetBTRData(this.BTR0, this.BTR1).BRP;
      }

      set
      {
        WriteBitTimingParameters(this.SynchronizationJumpWidth, value, this.BitTimeSegment1, this.BitTimeSegment2);
      }
    }
    #endregion
    #region properties BitTimeSegment1

    [Browsable(false)]
    public int BitTimeSegment1
    {
      get
      {
        return GetBTRData(this.BTR0, this.BTR1).TSEG1;
      }

      set
      {
        WriteBitTimingParameters(this.SynchronizationJumpWidth, this.Prescaler, value, this.BitTimeSegment2);
      }
    }

    [SortOrder(-6)]
    [LocalizableDisplayNameAttribute("Property_CANSettings_TSEG1_DisplayString", RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [HelpID(50343991)]
    [LocalizableDescriptionAttribute("Property_CANSettings_TSEG1_Description",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    public string BitTimeSegment1ForPropertyGrid
    {
      get
      {
        return BTRTimeToString(this.BitTimeSegment1);
      }
    }
    #endregion
    #region properties BitTimeSegment2

    [Browsable(false)]
    public int BitTimeSegment2
    {
      get
      {
        return GetBTRData(this.BTR0, this.BTR1).TSEG2;
      }

      set
      {
        WriteBitTimingParameters(this.SynchronizationJumpWidth, this.Prescaler, this.BitTimeSegment1, value);
      }
    }
    #endregion
    #region properties BitTimeSegment2ForPG

    [SortOrder(-7)]
    [LocalizableDisplayNameAttribute("Property_CANSettings_TSEG2_DisplayString",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [LocalizableDescriptionAttribute("Property_CANSettings_TSEG2_Description",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [HelpID(50343992)]
    public string BitTimeSegment2ForPropertyGrid
    {
      get
      {
        return BTRTimeToString(this.BitTimeSegment2);
      }
    }
    #endregion
    #region properties SynchronizationJumpWidth

    [Browsable(false)]
    public int SynchronizationJumpWidth
    {
      get
      {
        return GetBTRData(this.BTR0, this.BTR1).SJW;
      }

      set
      {
        WriteBitTimingParameters(value, this.Prescaler, this.BitTimeSegment1, this.BitTimeSegment2);
      }
    }
    #endregion
    #region properties SynchronizationJumpWidthFPG

    [HelpID(50343993)]
    [SortOrder(-8)]
    [LocalizableDisplayNameAttribute("Property_CANSettings_SJW_DisplayString",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [LocalizableDescriptionAttribute("Property_CANSettings_SJW_Description",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    public string SynchronizationJumpWidthForPropertyGrid
    {
      get
      {
        return BTRTimeToString(this.SynchronizationJumpWidth);
      }
    }
    #endregion
    #region properties NominalBitTime

    [Browsable(false)]
    public int NominalBitTime
    {
      get
      {
        return GetBTRData(this.BTR0, this.BTR1).NominalBitTime;
      }
    }

    #endregion
    #region properties NominalBitTimeForPropertyGrid

    [LocalizableDisplayNameAttribute("Property_CANSettings_NBT_DisplayString",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [LocalizableDescriptionAttribute("Property_CANSettings_NBT_Description",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [SortOrder(-9)]
    [HelpID(50343994)]
    public string NominalBitTimeForPropertyGrid
    {
      get
      {
        return BTRTimeToString(this.NominalBitTime);
      }
    }
    #endregion
    #region properties SamplePoint

    [Browsable(false)]
    public int SamplePoint
    {
      get
      {
        return GetBTRData(this.BTR0, this.BTR1).SamplePoint;
      }
    }
    #endregion
    #region property SamplePointForPropertyGrid

    [HelpID(50343995)]
    [LocalizableDisplayNameAttribute("Property_CANSettings_SamplePoint_DisplayString",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [LocalizableDescriptionAttribute("Property_CANSettings_SamplePoint_Description",RESOURCES_NAMESPACE,RESOURCES_ASSEMBLY)]
    [SortOrder(-10)]
    public string SamplePointForPropertyGrid
    {
      get
      {
        return SamplePointToString(this.SamplePoint);
      }
    }
    #endregion

    #region bit timing parameters

    /// <summary>
    /// Clock frequency of the CAN controller in Hz, for the bit timing parameters.
    /// </summary>
    [Browsable(false)]
    public int ClockFrequency
    {
      get { return ReadIntProperty(DEV_PROP_CLOCK_FREQUENCY); }
      set { WriteIntProperty(DEV_PROP_CLOCK_FREQUENCY, value); }
    }

    /// <summary>
    /// Whether the CAN FD data phase bit timing is used.
    /// </summary>
    [Browsable(false)]
    public bool FdEnabled
    {
      // Boolean settings are stored as integer with values 1 and 0.
      get { return 0 != ReadIntProperty(DEV_PROP_FD_ENABLED); }
      set { WriteIntProperty(DEV_PROP_FD_ENABLED, value ? 1 : 0); }
    }

    /// <summary>
    /// Samples per bit of the CAN FD data phase.
    /// </summary>
    [Browsable(false)]
    public CANSampleCount FdSamples
    {
      get { return (CANSampleCount)ReadIntProperty(DEV_PROP_FD_SAMPLES); }
      set { WriteIntProperty(DEV_PROP_FD_SAMPLES, (int)value); }
    }

    /// <summary>
    /// Prescaler of the CAN FD data phase.
    /// </summary>
    [Browsable(false)]
    public int FdPrescaler
    {
      get { return ReadIntProperty(DEV_PROP_FD_PRESCALER); }
      set { WriteIntProperty(DEV_PROP_FD_PRESCALER, value); }
    }

    /// <summary>
    /// Bit timing segment 1 of the CAN FD data phase in tq.
    /// </summary>
    [Browsable(false)]
    public int FdBitTimeSegment1
    {
      get { return ReadIntProperty(DEV_PROP_FD_TSEG1); }
      set { WriteIntProperty(DEV_PROP_FD_TSEG1, value); }
    }

    /// <summary>
    /// Bit timing segment 2 of the CAN FD data phase in tq.
    /// </summary>
    [Browsable(false)]
    public int FdBitTimeSegment2
    {
      get { return ReadIntProperty(DEV_PROP_FD_TSEG2); }
      set { WriteIntProperty(DEV_PROP_FD_TSEG2, value); }
    }

    /// <summary>
    /// Synchronization jump width of the CAN FD data phase in tq.
    /// </summary>
    [Browsable(false)]
    public int FdSynchronizationJumpWidth
    {
      get { return ReadIntProperty(DEV_PROP_FD_SJW); }
      set { WriteIntProperty(DEV_PROP_FD_SJW, value); }
    }

    /// <summary>
    /// Switches the grid update of the bit timing properties off (true) or on again (false).
    /// </summary>
    public void SkipBaudratePropertiesGuiUpdate(bool Skip)
    {
      m_SkipBaudratePropertiesGuiUpdate = Skip;
    }

    /// <summary>
    /// Tells the grid that all bit timing properties have changed.
    /// </summary>
    public void PerformBaudratePropertiesGuiUpdate()
    {
      UpdateXGridProperty("BaudRateForPropertyGrid");
      UpdateXGridProperty("Samples");
      UpdateXGridProperty("BTRsForPropertyGrid");
      UpdateXGridProperty("Prescaler");
      UpdateXGridProperty("BitTimeSegment1ForPropertyGrid");
      UpdateXGridProperty("BitTimeSegment2ForPropertyGrid");
      UpdateXGridProperty("SynchronizationJumpWidthForPropertyGrid");
      UpdateXGridProperty("NominalBitTimeForPropertyGrid");
      UpdateXGridProperty("SamplePointForPropertyGrid");
    }

    /// <summary>
    /// Finds the most suitable bit timing parameters for the clock frequency, baud rate and
    /// sample count, by the rules of FindBestBTR. The baud rate must be met exactly.
    /// </summary>
    public bool GetBestBitTimingParameters(int ClockFrequency, int BaudRate, CANSampleCount SampleCount, ref BitTimingParameters BestBitTimingParameters)
    {
      BTRData BestBTR = new BTRData();
      if (FindBestBTR(GetPossibleBTRs(ClockFrequency, BaudRate, SampleCount), ref BestBTR))
      {
        BestBitTimingParameters = ToBitTimingParameters(BestBTR, ClockFrequency);
        return true;
      }
      return false;
    }

    /// <summary>
    /// Gets all bit timing parameters that give the baud rate exactly at the clock frequency.
    /// </summary>
    /// <returns>False if there is none.</returns>
    public static bool CalculatePossibleBitTimingParameters(int ClockFrequency, int BaudRate, CANSampleCount SampleCount, ref List<BitTimingParameters> PossibleBitTimingParameters)
    {
      PossibleBitTimingParameters.Clear();
      foreach (BTRData Data in GetPossibleBTRs(ClockFrequency, BaudRate, SampleCount))
      {
        PossibleBitTimingParameters.Add(ToBitTimingParameters(Data, ClockFrequency));
      }
      return (0 < PossibleBitTimingParameters.Count);
    }

    /// <summary>
    /// Gets the bit timing parameters held by the registers BTR0 and BTR1.
    /// </summary>
    public static BitTimingParameters GetBitTimingParametersFromBTRs(int BTR0, int BTR1)
    {
      return ToBitTimingParameters(GetBTRData(BTR0, BTR1), FREQUENCY_SJA1000);
    }

    /// <summary>
    /// The nominal bit time in tq: the sync segment and both time segments.
    /// </summary>
    public static int CalculateNominalBitTime(int TSEG1, int TSEG2)
    {
      return 1 + TSEG1 + TSEG2;
    }

    /// <summary>
    /// The baud rate in bit/s, by the formula of GetBTRData; 0 for a prescaler of 0.
    /// </summary>
    public static int CalculateBaudrate(int ClockFrequency, int BRP, int NominalBitTime)
    {
      int Divisor = 2 * BRP * NominalBitTime;
      return (0 < Divisor) ? ClockFrequency / Divisor : 0;
    }

    /// <summary>
    /// The sample point in whole percent, rounded down.
    /// </summary>
    public static int CalculateSamplePoint(int TSEG1, int TSEG2)
    {
      return ((1 + TSEG1) * 100) / CalculateNominalBitTime(TSEG1, TSEG2);
    }

    /// <summary>
    /// The sample count of the SAM bit.
    /// </summary>
    public static CANSampleCount CalculateSampleCount(int SAM)
    {
      return (0 == SAM ? CANSampleCount.One : CANSampleCount.Three);
    }

    /// <summary>
    /// Register BTR0 of SJW (1..4) and BRP (1..64), the layout of GetBTRData.
    /// </summary>
    public static int CalculateBTR0(int SJW, int BRP)
    {
      return (((SJW - 1) << 6) & 0xC0) | ((BRP - 1) & 0x3F);
    }

    /// <summary>
    /// Register BTR1 of SAM (0, 1), TSEG1 (1..16) and TSEG2 (1..8), the layout of GetBTRData.
    /// </summary>
    public static int CalculateBTR1(int SAM, int TSEG1, int TSEG2)
    {
      return ((SAM << 7) & 0x80) | (((TSEG2 - 1) << 4) & 0x70) | ((TSEG1 - 1) & 0x0F);
    }

    /// <summary>
    /// Gets the predefined clock frequencies in Hz.
    /// </summary>
    public static List<int> GetPredefinedClockFrequincies()
    {
      return new List<int>(new int[] { FREQUENCY_SJA1000, 20000000, 40000000, 80000000 });
    }

    /// <summary>
    /// Gets the predefined baud rates in falling order: the CAN FD data rates before the CAN rates.
    /// </summary>
    public static List<int> GetPredefinedBaudRates(bool IncludeCANRates, bool IncludeCANFDRates)
    {
      List<int> Result = new List<int>();
      if (IncludeCANFDRates)
      {
        Result.AddRange(new int[] { 8000000, 5000000, 4000000, 2000000 });
      }
      if (IncludeCANRates)
      {
        Result.AddRange(GetPredefinedBaudRates());
      }
      return Result;
    }

    /// <summary>
    /// Converts a clock frequency in Hz into MHz text, for example 16000000 into "16 MHz".
    /// </summary>
    public static string ClockFrequincyToString(int ClockFrequency, bool AppendUnit)
    {
      string Text = (ClockFrequency / 1000000.0).ToString(System.Globalization.CultureInfo.InvariantCulture);
      return AppendUnit ? string.Format("{0} {1}", Text, CLOCK_FREQUENCY_UNIT) : Text;
    }

    /// <summary>
    /// Converts MHz text, with or without unit, into a clock frequency in Hz; 0 if there is no number.
    /// </summary>
    public static int ClockFrequincyFromString(string ClockFrequencyString)
    {
      System.Text.RegularExpressions.Match Number = System.Text.RegularExpressions.Regex.Match(ClockFrequencyString, @"\d+([.,]\d+)?");
      double MHz;
      if (Number.Success && double.TryParse(Number.Value.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out MHz) && (int.MaxValue / 1000000.0 > MHz))
      {
        return (int)Math.Round(MHz * 1000000);
      }
      return 0;
    }

    /// <summary>
    /// All valid register combinations (rules of GetBTRData) whose baud rate at the clock
    /// frequency is the baud rate.
    /// </summary>
    private static List<BTRData> GetPossibleBTRs(int ClockFrequency, int BaudRate, CANSampleCount SampleCount)
    {
      int SAM = (SampleCount == CANSampleCount.One) ? 0 : 0x80;
      List<BTRData> PossibleBTRs = new List<BTRData>();
      for (int btr0 = 0; btr0 <= 0xFF; btr0++)
      {
        for (int btr1 = SAM; btr1 <= (0x7F | SAM); btr1++)
        {
          BTRData CurrData = GetBTRData(btr0, btr1);
          if (CurrData.IsValid && (BaudRate == CalculateBaudrate(ClockFrequency, CurrData.BRP, CurrData.NominalBitTime)))
          {
            PossibleBTRs.Add(CurrData);
          }
        }
      }
      return PossibleBTRs;
    }

    private static BitTimingParameters ToBitTimingParameters(BTRData Data, int ClockFrequency)
    {
      BitTimingParameters Result = new BitTimingParameters();
      Result.SJW = Data.SJW;
      Result.BRP = Data.BRP;
      Result.SAM = Data.SAM;
      Result.TSEG1 = Data.TSEG1;
      Result.TSEG2 = Data.TSEG2;
      Result.NominalBitTime = Data.NominalBitTime;
      Result.BaudRate = CalculateBaudrate(ClockFrequency, Data.BRP, Data.NominalBitTime);
      Result.SampleCount = Data.SampleCount;
      Result.SamplePoint = Data.SamplePoint;
      return Result;
    }

    /// <summary>
    /// Writes SJW, BRP, TSEG1 and TSEG2 into the registers; SAM is kept. Each value must fit its
    /// register field.
    /// </summary>
    private void WriteBitTimingParameters(int SJW, int BRP, int TSEG1, int TSEG2)
    {
      this.m_Platform.CheckDeviceStateDisconnected();
      if ((1 > SJW) || (4 < SJW) || (1 > BRP) || (64 < BRP) || (1 > TSEG1) || (16 < TSEG1) || (1 > TSEG2) || (8 < TSEG2))
      {
        throw new ArgumentException();
      }

      if (!this.WriteBTR0(CalculateBTR0(SJW, BRP)) || !this.WriteBTR1(CalculateBTR1(GetBTRData(this.BTR0, this.BTR1).SAM, TSEG1, TSEG2)))
      {
        throw new COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
      }

      if (!m_SkipBaudratePropertiesGuiUpdate)
      {
        PerformBaudratePropertiesGuiUpdate();
      }
    }

    private int ReadIntProperty(string PropertyName)
    {
      object Value = null;
      if (!this.m_Platform.GetDevicePropertyValue(PropertyName, out Value))
      {
        throw new COMException(CommonResources.IDS_EXCEPT_PROP_READ_ERROR);
      }
      return (int)Value;
    }

    private void WriteIntProperty(string PropertyName, int Value)
    {
      this.m_Platform.CheckDeviceStateDisconnected();
      if (!this.m_Platform.SetDevicePropertyValue(PropertyName, Value))
      {
        throw new COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
      }

      if (!m_SkipBaudratePropertiesGuiUpdate)
      {
        PerformBaudratePropertiesGuiUpdate();
      }
    }

    #endregion

    #region function

    /// <summary>
    /// <para xml:lang="en">Sets the registers BTR0 and BTR1 the same time. A call
    /// effects an communication interruption of minimum 27 µs while the BTR
    /// is set.</para>
    /// <para xml:lang="de">Setzt die Bittiming-Register BTR0 und BTR1 gleichzeitig. Während
    /// des Setzen der Register wird der CAN-Netzwerkverkehr für mindestens 27 µs
    /// unterbrochen.</para> 
    /// <param name="BTR0"><para xml:lang="en">BTR0 (Bit Timing Register 0).</para>
    /// <para xml:lang="de">BTR0 (Bit Timing Register 0).</para></param>
    /// <param name="BTR1"><para xml:lang="en">BTR1 (Bit Timing Register 1).</para>
    /// <para xml:lang="de">BTR1 (Bit Timing Register 1).</para></param>
    /// </summary>
    /// <exception cref="System.ArgumentException">The BTR combination is invalid.</exception>
    /// <exception cref="System.Runtime.InteropServices.COMException">Writing property value failed.</exception>
    public void SetBitTimingRegister(byte BTR0, byte BTR1)
    {
      this.m_Platform.CheckDeviceStateDisconnected();

      // An invalid pair is refused before anything is written, so the device never gets half of a
      // bad combination.
      if (GetBTRData(BTR0, BTR1).IsValid)
      {
        bool Result = false;

        // BTR0 is written before BTR1. If the second write fails, BTR0 already holds the new value
        // and the exception reports only the failure.
        Result = this.WriteBTR0(BTR0);

        if (!Result)
        {
          throw new COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
        }

        Result = this.WriteBTR1(BTR1);

        if (!Result)
        {
          throw new COMException(CommonResources.IDS_EXCEPT_PROP_WRITE_ERROR);
        }

        UpdateXGridProperty("BaudRateForPropertyGrid");
        UpdateXGridProperty("Samples");
        UpdateXGridProperty("BTRsForPropertyGrid");
        UpdateXGridProperty("Prescaler");
        UpdateXGridProperty("BitTimeSegment1ForPropertyGrid");
        UpdateXGridProperty("BitTimeSegment2ForPropertyGrid");
        UpdateXGridProperty("SynchronizationJumpWidthForPropertyGrid");
        UpdateXGridProperty("NominalBitTimeForPropertyGrid");
        UpdateXGridProperty("SamplePointForPropertyGrid");
      }
      else
      {
        throw new ArgumentException(CanResources.IDS_EXCEPT_InvalidBTRCombination);
      }
    }

    #endregion
  }
}

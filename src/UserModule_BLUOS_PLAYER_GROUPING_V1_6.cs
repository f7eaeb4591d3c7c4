/*
 * Connects a control module's signals to one BluOSGroup object, G_BLUOS. Pushes, releases and the
 * volume level become calls on G_BLUOS, and two delegates it calls back drive the outputs.
 * LogosSplusInitialize builds the signals and attaches the handlers, LogosSimplSharpInitialize
 * creates G_BLUOS, and FunctionMain wires the callbacks before calling Initialise with the
 * name-or-IP and zone parameters. Player selection turns 1-based signal positions into 0-based
 * player indexes. After each volume change, a flag and a last-value field hold back volume
 * feedback for a short window.
 */
using System;
using Crestron.SimplSharp;
using Crestron.Logos.SplusLibrary;
using Crestron.Logos.SplusObjects;

namespace UserModule_BLUOS_PLAYER_GROUPING_V1_6_0
{
    /// <summary>
    /// Derives from SplusObject, which supplies the signal lists, wait handling and thread start
    /// and finish hooks that every handler below uses.
    /// </summary>
    public class UserModuleClass_BLUOS_PLAYER_GROUPING_V1_6_0 : SplusObject
    {
        static CCriticalSection g_criticalSection = new CCriticalSection();
        
        
        
        /// <summary>
        /// Digital inputs 0 to 9 each have one command handler, and each handler reacts only to a
        /// push.
        /// </summary>
        const uint CONFIGUREGROUP__DigitalInput__ = 0;
        const uint DISSOLVEGROUP__DigitalInput__ = 1;
        const uint GROUPPLAY__DigitalInput__ = 2;
        const uint GROUPPAUSE__DigitalInput__ = 3;
        const uint GROUPSKIPFWD__DigitalInput__ = 4;
        const uint GROUPSKIPBACK__DigitalInput__ = 5;
        const uint GROUPVOLSTEPUP2DB__DigitalInput__ = 6;
        const uint GROUPVOLSTEPDOWN2DB__DigitalInput__ = 7;
        const uint GROUPMUTEON__DigitalInput__ = 8;
        const uint GROUPMUTEOFF__DigitalInput__ = 9;
        /// <summary>
        /// PLAYERSELECTED starts at 10 and takes 32 consecutive slots, 10 to 41, when it is built
        /// in LogosSplusInitialize.
        /// </summary>
        const uint PLAYERSELECTED__DigitalInput__ = 10;
        const uint GROUPVOLUME__POUND____AnalogSerialInput__ = 0;
        const uint GROUPACTIVE__DigitalOutput__ = 0;
        /// <summary>
        /// PLAYERINGROUP takes digital outputs 1 to 32, after GROUPACTIVE at 0.
        /// </summary>
        const uint PLAYERINGROUP__DigitalOutput__ = 1;
        /// <summary>
        /// Analog and string outputs share one numbering: the two analog outputs sit at 0 and 1,
        /// and the two string outputs at 2 and 3.
        /// </summary>
        const uint GROUPSIZE__POUND____AnalogSerialOutput__ = 0;
        const uint GROUPVOLUME_FB__POUND____AnalogSerialOutput__ = 1;
        const uint GROUPMASTER__DOLLAR____AnalogSerialOutput__ = 2;
        const uint GROUPLABEL__DOLLAR____AnalogSerialOutput__ = 3;
        /// <summary>
        /// NAMEORIP and ZONE are read once, in FunctionMain, and passed to Initialise.
        /// </summary>
        const uint NAMEORIP__Parameter__ = 10;
        const uint ZONE__Parameter__ = 11;
        /// <summary>
        /// Declares no fields, so nothing is kept in non-volatile storage, yet it is still created
        /// and assigned to NVRAM during LogosSplusInitialize.
        /// </summary>
        [SplusStructAttribute(-1, true, false)]
        public class SplusNVRAM : SplusStructureBase
        {
        
            public SplusNVRAM( SplusObject __caller__ ) : base( __caller__ ) {}
        }
        SplusNVRAM _SplusNVRAM = null;
        
        /// <summary>
        /// Returns the event's bool results as integers, 1 for true and 0 for false.
        /// </summary>
        public class __CEvent__ : CEvent
        {
            public __CEvent__() {}
            public void Close() { base.Close(); }
            public int Reset() { return base.Reset() ? 1 : 0; }
            public int Set() { return base.Set() ? 1 : 0; }
            public int Wait( int timeOutInMs ){ return base.Wait( timeOutInMs ) ? 1 : 0; }
        }
        /// <summary>
        /// Returns the mutex wait result as an integer, 1 for true and 0 for false.
        /// </summary>
        public class __CMutex__ : CMutex
        {
            public __CMutex__() {}
            public void Close() { base.Close(); }
            public void ReleaseMutex() { base.ReleaseMutex(); }
            public int WaitForMutex() { return base.WaitForMutex() ? 1 : 0; }
        }
        /// <summary>
        /// Returns 1 for null and 0 otherwise, an integer rather than a bool.
        /// </summary>
        public int IsNull( object obj )
        { return (obj == null) ? 1 : 0; }
        
        Crestron.Logos.SplusObjects.DigitalInput CONFIGUREGROUP;
        Crestron.Logos.SplusObjects.DigitalInput DISSOLVEGROUP;
        Crestron.Logos.SplusObjects.DigitalInput GROUPPLAY;
        Crestron.Logos.SplusObjects.DigitalInput GROUPPAUSE;
        Crestron.Logos.SplusObjects.DigitalInput GROUPSKIPFWD;
        Crestron.Logos.SplusObjects.DigitalInput GROUPSKIPBACK;
        Crestron.Logos.SplusObjects.DigitalInput GROUPVOLSTEPUP2DB;
        Crestron.Logos.SplusObjects.DigitalInput GROUPVOLSTEPDOWN2DB;
        Crestron.Logos.SplusObjects.DigitalInput GROUPMUTEON;
        Crestron.Logos.SplusObjects.DigitalInput GROUPMUTEOFF;
        /// <summary>
        /// Indexed 1 to 32. The handlers subtract 1 before they pass a position to G_BLUOS.
        /// </summary>
        InOutArray<DigitalInput> PLAYERSELECTED;
        Crestron.Logos.SplusObjects.AnalogInput GROUPVOLUME__POUND__;
        Crestron.Logos.SplusObjects.DigitalOutput GROUPACTIVE;
        InOutArray<DigitalOutput> PLAYERINGROUP;
        Crestron.Logos.SplusObjects.AnalogOutput GROUPSIZE__POUND__;
        Crestron.Logos.SplusObjects.AnalogOutput GROUPVOLUME_FB__POUND__;
        Crestron.Logos.SplusObjects.StringOutput GROUPMASTER__DOLLAR__;
        Crestron.Logos.SplusObjects.StringOutput GROUPLABEL__DOLLAR__;
        StringParameter NAMEORIP;
        UShortParameter ZONE;
        
        /// <summary>
        /// Created in LogosSimplSharpInitialize. Every handler and FunctionMain dereference it, so
        /// it has to exist before any signal is handled.
        /// </summary>
        Ultamation.SimplSharp.BluOS.BluOSGroup G_BLUOS;
        
        /// <summary>
        /// Set to 1 while a volume change from GROUPVOLUME# is settling. While it is set,
        /// ONUPDATEGROUPVOLUME stores feedback but does not drive the output.
        /// </summary>
        ushort G_GROUPVOLUMEFBBLOCK = 0;
        /// <summary>
        /// Latest feedback value received. GROUPVOLUMEFBWAIT_CallbackFn writes it out when the hold
        /// ends.
        /// </summary>
        ushort G_LASTGROUPVOLUMEFB = 0;
        
        /// <summary>
        /// Built once in LogosSplusInitialize and reused by every CreateWait call in
        /// BLOCKGROUPVOLUMEFB.
        /// </summary>
        WaitFunction GROUPVOLUMEFBWAIT_Callback;
        
        /// <summary>
        /// All 32 selection inputs share this handler. It turns the 1-based index of whichever
        /// input changed into a 0-based player index, so pushing input 3 calls AddPlayer(2).
        /// </summary>
        object PLAYERSELECTED_OnPush_0(Object __EventInfo__)
        
            { 
            SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
            try
            {
                // Every handler opens with SplusThreadStartCode and ends with ObjectFinallyHandler
                // in finally. Exceptions raised by G_BLUOS go to ObjectCatchHandler and do not
                // escape the handler.
                SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
                ushort __SPLS_TMPVAR__TEMPINDEX__1__ = 0;
                
                
                __context__.SourceCodeLine = 111;
                __SPLS_TMPVAR__TEMPINDEX__1__ = (ushort)( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) ) ;
                __context__.SourceCodeLine = 112;
                G_BLUOS . AddPlayer ((ushort)( ( __SPLS_TMPVAR__TEMPINDEX__1__ - 1 ) )) ; 
                
                
            }
            catch(Exception e) { ObjectCatchHandler(e); }
            finally { ObjectFinallyHandler( __SignalEventArg__ ); }
            return this;
            
        }
        
    /// <summary>
    /// Mirrors the push handler, so releasing input 3 calls RemovePlayer(2). For each player, the
    /// input's last transition decides which of the two calls was made most recently.
    /// </summary>
    object PLAYERSELECTED_OnRelease_1(Object __EventInfo__)
    
        { 
        SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
        try
        {
            SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
            ushort __SPLS_TMPVAR__TEMPINDEX__2__ = 0;
            
            
            __context__.SourceCodeLine = 118;
            __SPLS_TMPVAR__TEMPINDEX__2__ = (ushort)( Functions.GetLastModifiedArrayIndex( __SignalEventArg__ ) ) ;
            __context__.SourceCodeLine = 119;
            G_BLUOS . RemovePlayer ((ushort)( ( __SPLS_TMPVAR__TEMPINDEX__2__ - 1 ) )) ; 
            
            
        }
        catch(Exception e) { ObjectCatchHandler(e); }
        finally { ObjectFinallyHandler( __SignalEventArg__ ); }
        return this;
        
    }
    
/// <summary>
/// Acts only on push, because LogosSplusInitialize attaches no release handler to CONFIGUREGROUP.
/// </summary>
object CONFIGUREGROUP_OnPush_2(Object __EventInfo__)

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        __context__.SourceCodeLine = 124;
        G_BLUOS . ConfigureGroup ( ) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Push only, like CONFIGUREGROUP. DissolveGroup takes no arguments.
/// </summary>
object DISSOLVEGROUP_OnPush_3(Object __EventInfo__)

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        __context__.SourceCodeLine = 129;
        G_BLUOS . DissolveGroup ( ) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// The transport and step-volume handlers each forward a single push to a parameterless G_BLUOS
/// call. Releases are not handled, and nothing here repeats a command while a button is held.
/// </summary>
object GROUPPLAY_OnPush_4(Object __EventInfo__)

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        __context__.SourceCodeLine = 135;
        G_BLUOS . Play ( ) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

object GROUPPAUSE_OnPush_5(Object __EventInfo__)

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        __context__.SourceCodeLine = 136;
        G_BLUOS . Pause ( ) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

object GROUPSKIPFWD_OnPush_6(Object __EventInfo__)

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        __context__.SourceCodeLine = 137;
        G_BLUOS . SkipFwd ( ) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

object GROUPSKIPBACK_OnPush_7(Object __EventInfo__)

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        __context__.SourceCodeLine = 138;
        G_BLUOS . SkipBack ( ) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

object GROUPVOLSTEPUP2DB_OnPush_8(Object __EventInfo__)

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        __context__.SourceCodeLine = 139;
        G_BLUOS . VolUp ( ) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

object GROUPVOLSTEPDOWN2DB_OnPush_9(Object __EventInfo__)

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        __context__.SourceCodeLine = 140;
        G_BLUOS . VolDown ( ) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Mute on and mute off share MuteGroup, which gets 1 for on and 0 for off as a ushort.
/// </summary>
object GROUPMUTEON_OnPush_10(Object __EventInfo__)

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        __context__.SourceCodeLine = 141;
        G_BLUOS . MuteGroup ((ushort)( 1 )) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

object GROUPMUTEOFF_OnPush_11(Object __EventInfo__)

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        __context__.SourceCodeLine = 142;
        G_BLUOS . MuteGroup ((ushort)( 0 )) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// Starts the named wait GROUPVOLUMEFBWAIT with a time of 50. S+ wait times are in hundredths of a
/// second, so the feedback hold lasts half a second.
/// </summary>
void BLOCKGROUPVOLUMEFB (  SplusExecutionContext __context__ ) 
    { 
    __context__.SourceCodeLine = 146;
    CreateWait ( "GROUPVOLUMEFBWAIT" , ((ushort)( 50 )) , GROUPVOLUMEFBWAIT_Callback ) ;
    } 
    
/// <summary>
/// Runs when the hold expires. It clears the flag, then writes the stored feedback only if it
/// differs from the output. For example, an output of 200 with 180 stored writes 180, while 180
/// with 180 stored writes nothing.
/// </summary>
public void GROUPVOLUMEFBWAIT_CallbackFn( object stateInfo )
{

    try
    {
        Wait __LocalWait__ = (Wait)stateInfo;
        SplusExecutionContext __context__ = SplusThreadStartCode(__LocalWait__);
        __LocalWait__.RemoveFromList();
        
        __context__.SourceCodeLine = 148;
        G_GROUPVOLUMEFBBLOCK = (ushort)( 0 ) ; 
        __context__.SourceCodeLine = 149;
        // Without this comparison, every expiry would rewrite the output even when the value has
        // not changed.
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt (GROUPVOLUME_FB__POUND__  .Value != G_LASTGROUPVOLUMEFB))  ) ) 
            { 
            __context__.SourceCodeLine = 151;
            GROUPVOLUME_FB__POUND__ . Value = (ushort) ( G_LASTGROUPVOLUMEFB ) ; 
            } 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler(); }
    
}

/// <summary>
/// Sends the new level to G_BLUOS, then raises the block flag and restarts the hold. Cancelling
/// first means a run of changes keeps extending the hold, so feedback resumes 0.5 s after the last
/// change.
/// </summary>
object GROUPVOLUME__POUND___OnChange_12(Object __EventInfo__)

    { 
    SignalEventArgs __SignalEventArg__ = (SignalEventArgs)__EventInfo__;
    try
    {
        SplusExecutionContext __context__ = SplusThreadStartCode(__SignalEventArg__);
        __context__.SourceCodeLine = 158;
        G_BLUOS . VolumeGroup ((ushort)( GROUPVOLUME__POUND__  .UshortValue )) ; 
        __context__.SourceCodeLine = 159;
        // The flag is set after VolumeGroup is called, so a feedback value G_BLUOS returns
        // synchronously inside that call could still reach the output.
        G_GROUPVOLUMEFBBLOCK = (ushort)( 1 ) ; 
        __context__.SourceCodeLine = 160;
        CancelWait ( "GROUPVOLUMEFBWAIT" ) ; 
        __context__.SourceCodeLine = 161;
        BLOCKGROUPVOLUMEFB (  __context__  ) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( __SignalEventArg__ ); }
    return this;
    
}

/// <summary>
/// G_BLUOS calls this through the UpdateGroupInformation delegate. It copies the master, the name,
/// the active flag and the size to the outputs, then refreshes all 32 PLAYERINGROUP flags. There is
/// no catch block, so an exception here reaches whatever invoked the delegate.
/// </summary>
public void ONUPDATEGROUP ( ) 
    { 
    ushort IDX = 0;
    
    CrestronString TEMPSTRING;
    // One buffer with a 255-character capacity serves both string outputs in turn.
    TEMPSTRING  = new CrestronString( Encoding, 255, this );
    
    try
    {
        // Uses the delegate-thread start code because the call comes from G_BLUOS, not from a
        // signal event.
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 168;
        TEMPSTRING  .UpdateValue ( G_BLUOS . GroupMaster . ToString ( )  ) ; 
        __context__.SourceCodeLine = 169;
        GROUPMASTER__DOLLAR__  .UpdateValue ( TEMPSTRING  ) ; 
        __context__.SourceCodeLine = 170;
        TEMPSTRING  .UpdateValue ( G_BLUOS . GroupName . ToString ( )  ) ; 
        __context__.SourceCodeLine = 171;
        GROUPLABEL__DOLLAR__  .UpdateValue ( TEMPSTRING  ) ; 
        __context__.SourceCodeLine = 172;
        // BoolToInt turns GroupIsActive into 1 or 0 for the digital output.
        GROUPACTIVE  .Value = (ushort) ( Functions.BoolToInt( G_BLUOS . GroupIsActive ) ) ; 
        __context__.SourceCodeLine = 173;
        GROUPSIZE__POUND__ . Value = (ushort) ( G_BLUOS.GroupSize ) ; 
        __context__.SourceCodeLine = 175;
        // The step is fixed at +1, so the loop condition reduces to 1 <= IDX <= 32 and visits each
        // output exactly once.
        ushort __FN_FOREND_VAL__1 = (ushort) (32);
        int __FN_FORSTEP_VAL__1 = (int)1; 
        for ( IDX  = (ushort) 1; (__FN_FORSTEP_VAL__1 > 0)  ? ( (IDX  >= 1) && (IDX  <= __FN_FOREND_VAL__1) ) : ( (IDX  <= 1) && (IDX  >=__FN_FOREND_VAL__1) ) ; IDX  += (ushort)__FN_FORSTEP_VAL__1)
            { 
            __context__.SourceCodeLine = 177;
            // Uses the same offset as the selection handlers, so output 1 reflects
            // IsPlayerInGroup(0) and output 32 reflects IsPlayerInGroup(31).
            PLAYERINGROUP [ IDX] . Value = (ushort) ( Functions.BoolToInt( G_BLUOS . IsPlayerInGroup ((ushort)( IDX -1) ) ) ) ; 
            __context__.SourceCodeLine = 175;
            } 
        
    }
    finally { ObjectFinallyHandler(); }
    }
    
/// <summary>
/// Records VAL on every call so the hold callback can publish it later, but writes it to the output
/// only when no hold is active. For example, a VAL of 120 that arrives 0.2 s after a slider move is
/// stored and shown when the hold ends.
/// </summary>
public void ONUPDATEGROUPVOLUME ( ushort VAL ) 
    { 
    try
    {
        SplusExecutionContext __context__ = SplusSimplSharpDelegateThreadStartCode();
        
        __context__.SourceCodeLine = 183;
        G_LASTGROUPVOLUMEFB = (ushort) ( VAL ) ; 
        __context__.SourceCodeLine = 184;
        if ( Functions.TestForTrue  ( ( Functions.BoolToInt (G_GROUPVOLUMEFBBLOCK == 0))  ) ) 
            { 
            __context__.SourceCodeLine = 186;
            GROUPVOLUME_FB__POUND__ . Value = (ushort) ( VAL ) ; 
            } 
        
    }
    finally { ObjectFinallyHandler(); }
    }
    
/// <summary>
/// Sets a placeholder master name, then attaches both callbacks before Initialise. Reversing that
/// order would leave the delegates unset while Initialise runs, and any update it raised would not
/// reach ONUPDATEGROUP or ONUPDATEGROUPVOLUME.
/// </summary>
public override object FunctionMain (  object __obj__ ) 
    { 
    
    try
    {
        SplusExecutionContext __context__ = SplusFunctionMainStartCode();
        __context__.SourceCodeLine = 196;
        // GROUPMASTER$ shows "Unknown" until ONUPDATEGROUP first runs and overwrites it.
        GROUPMASTER__DOLLAR__ . UpdateValue ( "Unknown" ) ; 
        __context__.SourceCodeLine = 198;
        G_BLUOS . UpdateGroupInformation  =  ONUPDATEGROUP  ; 
        __context__.SourceCodeLine = 199;
        G_BLUOS . UpdateGroupVolume  =  ONUPDATEGROUPVOLUME  ; 
        __context__.SourceCodeLine = 201;
        // NAMEORIP is converted to a plain string and ZONE to a ushort before both are handed to
        // Initialise.
        G_BLUOS . Initialise ( NAMEORIP  .ToSimplSharpString() ,(ushort)( ZONE  .Value )) ; 
        
        
    }
    catch(Exception e) { ObjectCatchHandler(e); }
    finally { ObjectFinallyHandler( ); }
    return __obj__;
}

/// <summary>
/// Builds every input and output, registers each in the matching base-class list under its constant
/// index, and attaches the handlers only after all the objects exist.
/// </summary>
public override void LogosSplusInitialize()
{
    _SplusNVRAM = new SplusNVRAM( this );
    
    CONFIGUREGROUP = new Crestron.Logos.SplusObjects.DigitalInput( CONFIGUREGROUP__DigitalInput__, this );
    m_DigitalInputList.Add( CONFIGUREGROUP__DigitalInput__, CONFIGUREGROUP );
    
    DISSOLVEGROUP = new Crestron.Logos.SplusObjects.DigitalInput( DISSOLVEGROUP__DigitalInput__, this );
    m_DigitalInputList.Add( DISSOLVEGROUP__DigitalInput__, DISSOLVEGROUP );
    
    GROUPPLAY = new Crestron.Logos.SplusObjects.DigitalInput( GROUPPLAY__DigitalInput__, this );
    m_DigitalInputList.Add( GROUPPLAY__DigitalInput__, GROUPPLAY );
    
    GROUPPAUSE = new Crestron.Logos.SplusObjects.DigitalInput( GROUPPAUSE__DigitalInput__, this );
    m_DigitalInputList.Add( GROUPPAUSE__DigitalInput__, GROUPPAUSE );
    
    GROUPSKIPFWD = new Crestron.Logos.SplusObjects.DigitalInput( GROUPSKIPFWD__DigitalInput__, this );
    m_DigitalInputList.Add( GROUPSKIPFWD__DigitalInput__, GROUPSKIPFWD );
    
    GROUPSKIPBACK = new Crestron.Logos.SplusObjects.DigitalInput( GROUPSKIPBACK__DigitalInput__, this );
    m_DigitalInputList.Add( GROUPSKIPBACK__DigitalInput__, GROUPSKIPBACK );
    
    GROUPVOLSTEPUP2DB = new Crestron.Logos.SplusObjects.DigitalInput( GROUPVOLSTEPUP2DB__DigitalInput__, this );
    m_DigitalInputList.Add( GROUPVOLSTEPUP2DB__DigitalInput__, GROUPVOLSTEPUP2DB );
    
    GROUPVOLSTEPDOWN2DB = new Crestron.Logos.SplusObjects.DigitalInput( GROUPVOLSTEPDOWN2DB__DigitalInput__, this );
    m_DigitalInputList.Add( GROUPVOLSTEPDOWN2DB__DigitalInput__, GROUPVOLSTEPDOWN2DB );
    
    GROUPMUTEON = new Crestron.Logos.SplusObjects.DigitalInput( GROUPMUTEON__DigitalInput__, this );
    m_DigitalInputList.Add( GROUPMUTEON__DigitalInput__, GROUPMUTEON );
    
    GROUPMUTEOFF = new Crestron.Logos.SplusObjects.DigitalInput( GROUPMUTEOFF__DigitalInput__, this );
    m_DigitalInputList.Add( GROUPMUTEOFF__DigitalInput__, GROUPMUTEOFF );
    
    // Creates 32 inputs at indexes 10 to 41, stored at array positions 1 to 32. Each one is also
    // given index 10 as its array base.
    PLAYERSELECTED = new InOutArray<DigitalInput>( 32, this );
    for( uint i = 0; i < 32; i++ )
    {
        PLAYERSELECTED[i+1] = new Crestron.Logos.SplusObjects.DigitalInput( PLAYERSELECTED__DigitalInput__ + i, PLAYERSELECTED__DigitalInput__, this );
        m_DigitalInputList.Add( PLAYERSELECTED__DigitalInput__ + i, PLAYERSELECTED[i+1] );
    }
    
    
    GROUPVOLUME__POUND__ = new Crestron.Logos.SplusObjects.AnalogInput( GROUPVOLUME__POUND____AnalogSerialInput__, this );
    m_AnalogInputList.Add( GROUPVOLUME__POUND____AnalogSerialInput__, GROUPVOLUME__POUND__ );
    
    GROUPACTIVE = new Crestron.Logos.SplusObjects.DigitalOutput( GROUPACTIVE__DigitalOutput__, this );
    m_DigitalOutputList.Add( GROUPACTIVE__DigitalOutput__, GROUPACTIVE );
    
    // Creates 32 outputs at indexes 1 to 32, stored at array positions 1 to 32 to match the loop
    // in ONUPDATEGROUP.
    PLAYERINGROUP = new InOutArray<DigitalOutput>( 32, this );
    for( uint i = 0; i < 32; i++ )
    {
        PLAYERINGROUP[i+1] = new Crestron.Logos.SplusObjects.DigitalOutput( PLAYERINGROUP__DigitalOutput__ + i, this );
        m_DigitalOutputList.Add( PLAYERINGROUP__DigitalOutput__ + i, PLAYERINGROUP[i+1] );
    }
    
    
    GROUPSIZE__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( GROUPSIZE__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( GROUPSIZE__POUND____AnalogSerialOutput__, GROUPSIZE__POUND__ );
    
    GROUPVOLUME_FB__POUND__ = new Crestron.Logos.SplusObjects.AnalogOutput( GROUPVOLUME_FB__POUND____AnalogSerialOutput__, this );
    m_AnalogOutputList.Add( GROUPVOLUME_FB__POUND____AnalogSerialOutput__, GROUPVOLUME_FB__POUND__ );
    
    GROUPMASTER__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( GROUPMASTER__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( GROUPMASTER__DOLLAR____AnalogSerialOutput__, GROUPMASTER__DOLLAR__ );
    
    GROUPLABEL__DOLLAR__ = new Crestron.Logos.SplusObjects.StringOutput( GROUPLABEL__DOLLAR____AnalogSerialOutput__, this );
    m_StringOutputList.Add( GROUPLABEL__DOLLAR____AnalogSerialOutput__, GROUPLABEL__DOLLAR__ );
    
    ZONE = new Crestron.Logos.SplusObjects.UShortParameter( ZONE__Parameter__, this );
    m_ParameterList.Add( ZONE__Parameter__, ZONE );
    
    NAMEORIP = new Crestron.Logos.SplusObjects.StringParameter( NAMEORIP__Parameter__, this );
    m_ParameterList.Add( NAMEORIP__Parameter__, NAMEORIP );
    
    // Created before any handler is attached, because the volume handler passes it to CreateWait
    // through BLOCKGROUPVOLUMEFB.
    GROUPVOLUMEFBWAIT_Callback = new WaitFunction( GROUPVOLUMEFBWAIT_CallbackFn );
    
    // The same push method is attached to all 32 inputs, and GetLastModifiedArrayIndex tells them
    // apart. The release loop below works the same way.
    for( uint i = 0; i < 32; i++ )
        PLAYERSELECTED[i+1].OnDigitalPush.Add( new InputChangeHandlerWrapper( PLAYERSELECTED_OnPush_0, false ) );
    
    for( uint i = 0; i < 32; i++ )
        PLAYERSELECTED[i+1].OnDigitalRelease.Add( new InputChangeHandlerWrapper( PLAYERSELECTED_OnRelease_1, false ) );
    
    CONFIGUREGROUP.OnDigitalPush.Add( new InputChangeHandlerWrapper( CONFIGUREGROUP_OnPush_2, false ) );
    DISSOLVEGROUP.OnDigitalPush.Add( new InputChangeHandlerWrapper( DISSOLVEGROUP_OnPush_3, false ) );
    GROUPPLAY.OnDigitalPush.Add( new InputChangeHandlerWrapper( GROUPPLAY_OnPush_4, false ) );
    GROUPPAUSE.OnDigitalPush.Add( new InputChangeHandlerWrapper( GROUPPAUSE_OnPush_5, false ) );
    GROUPSKIPFWD.OnDigitalPush.Add( new InputChangeHandlerWrapper( GROUPSKIPFWD_OnPush_6, false ) );
    GROUPSKIPBACK.OnDigitalPush.Add( new InputChangeHandlerWrapper( GROUPSKIPBACK_OnPush_7, false ) );
    GROUPVOLSTEPUP2DB.OnDigitalPush.Add( new InputChangeHandlerWrapper( GROUPVOLSTEPUP2DB_OnPush_8, false ) );
    GROUPVOLSTEPDOWN2DB.OnDigitalPush.Add( new InputChangeHandlerWrapper( GROUPVOLSTEPDOWN2DB_OnPush_9, false ) );
    GROUPMUTEON.OnDigitalPush.Add( new InputChangeHandlerWrapper( GROUPMUTEON_OnPush_10, false ) );
    GROUPMUTEOFF.OnDigitalPush.Add( new InputChangeHandlerWrapper( GROUPMUTEOFF_OnPush_11, false ) );
    // Attached to analog change rather than push, so each new level calls VolumeGroup and restarts
    // the feedback hold.
    GROUPVOLUME__POUND__.OnAnalogChange.Add( new InputChangeHandlerWrapper( GROUPVOLUME__POUND___OnChange_12, false ) );
    _SplusNVRAM.PopulateCustomAttributeList( true );
    
    NVRAM = _SplusNVRAM;
    
}

/// <summary>
/// Creates the single BluOSGroup this module uses. FunctionMain and every handler depend on it.
/// </summary>
public override void LogosSimplSharpInitialize()
{
    G_BLUOS  = new Ultamation.SimplSharp.BluOS.BluOSGroup();
    
    
}

/// <summary>
/// Passes the instance name, reference ID and string encoding to SplusObject. All other setup
/// happens in the initialise methods and FunctionMain.
/// </summary>
public UserModuleClass_BLUOS_PLAYER_GROUPING_V1_6_0 ( string InstanceName, string ReferenceID, Crestron.Logos.SplusObjects.CrestronStringEncoding nEncodingType ) : base( InstanceName, ReferenceID, nEncodingType ) {}

}
}

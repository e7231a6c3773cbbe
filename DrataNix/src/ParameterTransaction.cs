/*
 * Enumerations used in parameter transactions: reserved parameter ids near the top of the 16-bit
 * id range, value type codes, and result codes.
 */
using System;

namespace DrataNix
{
    public enum ReservedParameters : ushort
    {
        /// <summary>
        /// RESERVED_PARAM_FIRST shares its value with PARAM_RTC_TIME, naming the lowest reserved
        /// id.
        /// </summary>
        RESERVED_PARAM_FIRST         = 0xEC37,  // 60535
        PARAM_RTC_TIME               = 0xEC37,  // 60535
        PARAM_SYSTEM_ID              = 0xEC38,  // 60536
        PARAM_BLUETOOTH_PAIRING_KEY  = 0xEC39,  // 60537
        PARAM_BLUETOOTH_DEVICE_ID    = 0xEC3A,  // 60538
    }

    /// <summary>
    /// enum for parameter types
    /// </summary>
    public enum ParameterType
    {
        Unsigned8Bit            = 0,
        Unsigned16Bit           = 1,
        Unsigned32Bit           = 2,
        Unsigned64Bit           = 3,
        Signed8Bit              = 4,
        Signed16Bit             = 5,
        Signed32Bit             = 6,
        Signed64Bit             = 7,
        UnsignedFixed8Bit       = 8,
        UnsignedFixed16Bit      = 9,
        UnsignedFixed32Bit      = 10,
        UnsignedFixed64Bit      = 11,
        SignedFixed8Bit         = 12,
        SignedFixed16Bit        = 13,
        SignedFixed32Bit        = 14,
        SignedFixed64Bit        = 15,
        String                  = 16,
        Boolean                 = 17,
        Enumeration             = 18,
        /// <summary>
        /// U8 and S32 reuse the values of Unsigned8Bit and Signed32Bit, so the value 0 compares
        /// equal to both Unsigned8Bit and U8.
        /// </summary>
        U8                      = Unsigned8Bit,
        S32                     = Signed32Bit,
        MonitoringInfo          = 19,
        RawDataParam            = 20,
        GnssPosition            = 21
    }

    public enum ParameterResultCode
    {
        Okay				    = 0,
        Error				    = 1,
        InvalidParameter		= 2,
        OutOfRange			    = 3,
        AccessDenied			= 4,
        IncorrectFormat			= 5
    }

}

/*
 * Byte codes for the packet type field. Requests and their replies are mostly consecutive even/odd
 * pairs; for example, DeviceInfoRequest is 6 and DeviceInfoResponse is 7.
 */
namespace DrataNix
{
    public static class PacketType
    {
        // Connection Types
        public const byte Connect					= 2;
        public const byte ConnectResponse			= 3;
        public const byte SectorEraseRequest		= 4;
        public const byte SectorEraseResponse		= 5;
        public const byte DeviceInfoRequest			= 6;
        public const byte DeviceInfoResponse		= 7;
        public const byte ProgramDataRequest		= 8;
        public const byte ProgramDataResponse		= 9;
        public const byte ProgramDone				= 10;
        public const byte Disconnect				= 11;
        /// <summary>
        /// This pair breaks the consecutive pattern, because 11 is already Disconnect.
        /// </summary>
        public const byte ProgramDoneResponse       = 18;
        public const byte RebootRequest				= 16;

        public const byte FileOperation				= 20;
        public const byte FileOperationResponse		= 21;
        public const byte FileWrite					= 22;
        public const byte FileWriteResponse			= 23;
        public const byte FileRead					= 24;
        public const byte FileReadResponse			= 25;

        public const byte FeatureQuery              = 26;
        public const byte FeatureQueryResponse      = 27;

        public const byte ParameterTransaction         = 28;
        public const byte ParameterTransactionResult   = 29;

        public const byte ReadParameter             = 30;
        public const byte ReadParameterResult       = 31;
        /// <summary>
        /// These aliases share a value with the result codes, so either name matches the same
        /// packet. A switch cannot list both names as separate cases.
        /// </summary>
        public const byte ParameterReadResponse     = ReadParameterResult;

        public const byte SetParameter              = 32;
        public const byte SetParameterResult        = 33;
        public const byte ParameterSetResponse      = SetParameterResult;
    }
}

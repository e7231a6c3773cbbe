/*
 * Builds the application's parameter configuration for the client GUI. It has two lists: Configs
 * groups parameter ids into categories shown as pages, and Parameters gives each id a full
 * descriptor with name, value kind and CLR type. Here the nine ids in Configs, 0x7D1 through
 * 0x7D9, each also have exactly one descriptor in Parameters, matched by the same ParameterId with
 * ControllerIndex 0. The three byte-array parameters carry member tables whose byte offsets and
 * types repeat the FieldOffset layouts of GnssPositionData, CogSogInfo and AutoPresetsTable, so a
 * change to one of those classes must be mirrored here.
 */
using RenviRio.Parameters;

namespace DaPelsalixWifiCommLib2.Parameters
{
    /// <summary>
    /// Holds only a static factory with no cached state. Each call builds a new object graph, so a
    /// caller that edits the returned lists or descriptors does not affect what later callers
    /// receive, and there is no order of calls to respect.
    /// </summary>
    public class AppConfiguration
    {
        /// <summary>
        ///     Static ApplicationConfiguration which defines parameters 
        ///     and how they should be organized on client GUI
        /// </summary>
        public static ApplicationConfiguration GetApplicationConfiguration()
        {
            // Top-level fields identify the configuration: part number 0, a display name and a
            // version string. Configs describes page layout only by ids, while Parameters holds
            // the descriptors those ids point to. Keeping the two lists aligned by ParameterId is
            // what lets each category entry find a descriptor with a name and a type.
            return new ApplicationConfiguration()
            {
                SoftwarePartNumber = 0,
                Name               = "Sample Fieldworks CaltaNo X",
                Version            = "1.0.0",
                LastModified       = new System.DateTime(2019, 12, 9),
                Configs = new System.Collections.Generic.List<ApplicationParameterConfig>()
                {
                    new ApplicationParameterConfig()
                    {
                        // Every category here uses PageType.Config. "Live Data" has an empty,
                        // non-null parameter list and serves only as the parent that the other
                        // four categories name in ParentCategory. Those four group the ids as two
                        // for GNSS, five for grading control, one for COG/SOG and one for auto
                        // presets. A new category under the same heading needs ParentCategory set
                        // to the exact string "Live Data", because the link is by text, not by
                        // reference.
                        PageType = PageType.Config,
                        Category = "Live Data",
                        Parameters = new System.Collections.Generic.List<ParameterId>()
                    },
                    new ApplicationParameterConfig()
                    {
                        PageType = PageType.Config,
                        ParentCategory = "Live Data",
                        Category       = "Gnss Parameters",
                        Parameters     = new System.Collections.Generic.List<ParameterId>()
                        {
                            new ParameterId() { Id = (uint)ParameterIds.GnssPositionMessageCount, ControllerIndex = 0 },
                            new ParameterId() { Id = (uint)ParameterIds.GnssPositionInfo, ControllerIndex = 0 }
                        }
                    },
                    new ApplicationParameterConfig()
                    {
                        PageType       = PageType.Config,
                        ParentCategory = "Live Data",
                        Category       = "Grading Control Parameters",
                        Parameters     = new System.Collections.Generic.List<ParameterId>()
                        {
                            new ParameterId() { Id = (uint)ParameterIds.GradingImplementControl, ControllerIndex = 0 },
                            new ParameterId() { Id = (uint)ParameterIds.RaiseGraderCrs, ControllerIndex = 0 },
                            new ParameterId() { Id = (uint)ParameterIds.LowerGraderCrs, ControllerIndex = 0 },
                            new ParameterId() { Id = (uint)ParameterIds.ElevationSetPoint, ControllerIndex = 0 },
                            new ParameterId() { Id = (uint)ParameterIds.ControllerFeedback, ControllerIndex = 0 }
                        }
                    },
                    new ApplicationParameterConfig()
                    {
                        PageType = PageType.Config,
                        ParentCategory = "Live Data",
                        Category = "Cog Sog Parameters",
                        Parameters = new System.Collections.Generic.List<ParameterId>()
                        {
                            new ParameterId() { Id = (uint)ParameterIds.CogSogInfo, ControllerIndex = 0 }
                        }
                    },
                     new ApplicationParameterConfig()
                    {
                        PageType       = PageType.Config,
                        ParentCategory = "Live Data",
                        Category       = "Auto Preset Parameters",
                        Parameters     = new System.Collections.Generic.List<ParameterId>()
                        {
                            new ParameterId() { Id = (uint)ParameterIds.AutoPresetsTable, ControllerIndex = 0 }
                        }
                    }
                },
                Parameters = new System.Collections.Generic.List<Parameter>()
                {
                    new Parameter()
                    {
                        // Scalar entries are ParameterType.Numeric with an ObjectType that fixes
                        // the value's width: UInt32 for the message count, byte for implement
                        // control and both Crs values, int for the elevation set point and uint
                        // for controller feedback. Byte-array entries instead use
                        // UserDefinedByteArray with ObjectType byte[] and a ByteArrayDescriptor
                        // giving the total length and a member list. Each member reuses its
                        // parent's ParameterId rather than having an id of its own.
                        Description = new ParameterDescriptor()
                        {
                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.GnssPositionMessageCount, ControllerIndex = 0 },
                            Name          = "Gnss Message Count",
                            ParameterType = ParameterType.Numeric,
                            ObjectType    = typeof(System.UInt32),
                        }
                    },
                    new Parameter()
                    {
                        Description = new ParameterDescriptor()
                        {
                            ParameterId           = new ParameterId() { Id = (uint)ParameterIds.GnssPositionInfo, ControllerIndex = 0 },
                            Name                  = "Gnss Position Info",
                            ParameterType         = ParameterType.UserDefinedByteArray,
                            ObjectType            = typeof(byte[]),
                            ByteArrayDescriptor   = new UserDefinedParameterDescriptor()
                            {
                                NumberOfBytes      = 42,
                                MemberDescriptions = new System.Collections.Generic.List<UserDefinedMemberDescriptor>()
                                {
                                    new UserDefinedMemberDescriptor()
                                    {
                                        // These twelve members follow GnssPositionData exactly,
                                        // each offset being the previous offset plus the previous
                                        // type's size. ushort date at 0, uint time at 2, longs at
                                        // 6, 14 and 22 (6 + 8 = 14), bytes at 30 through 33,
                                        // ushorts at 34 and 36, and an int at 38. 38 + 4 = 42,
                                        // matching NumberOfBytes. Widening or moving any field
                                        // shifts every later offset, so this list, NumberOfBytes
                                        // and the FieldOffset attributes must change together.
                                        ByteIndex = 0,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.GnssPositionInfo, ControllerIndex = 0 },
                                            Name          = "Position Date",
                                            ParameterType = ParameterType.Numeric,
                                            ObjectType    = typeof(ushort),
                                        }
                                    },
                                    new UserDefinedMemberDescriptor()
                                    {
                                        ByteIndex = 2,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.GnssPositionInfo, ControllerIndex = 0 },
                                            Name          = "Position Time",
                                            ParameterType = ParameterType.Numeric,
                                            ObjectType    = typeof(uint),
                                        }
                                    },
                                    new UserDefinedMemberDescriptor()
                                    {
                                        ByteIndex = 6,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId    = new ParameterId() { Id = (uint)ParameterIds.GnssPositionInfo, ControllerIndex = 0 },
                                            Name           = "Latitude",
                                            ParameterType  = ParameterType.Numeric,
                                            ObjectType     = typeof(long),
                                        }
                                    },
                                    new UserDefinedMemberDescriptor()
                                    {
                                        ByteIndex = 14,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId    = new ParameterId() { Id = (uint)ParameterIds.GnssPositionInfo, ControllerIndex = 0 },
                                            Name           = "Longitude",
                                            ParameterType  = ParameterType.Numeric,
                                            ObjectType     = typeof(long),
                                        }
                                    },
                                    new UserDefinedMemberDescriptor()
                                    {
                                        ByteIndex = 22,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId    = new ParameterId() { Id = (uint)ParameterIds.GnssPositionInfo, ControllerIndex = 0 },
                                            Name           = "Altitude",
                                            ParameterType  = ParameterType.Numeric,
                                            ObjectType     = typeof(long),
                                        }
                                    },
                                    new UserDefinedMemberDescriptor()
                                    {
                                        ByteIndex = 30,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId    = new ParameterId() { Id = (uint)ParameterIds.GnssPositionInfo, ControllerIndex = 0 },
                                            Name           = "Type of System",
                                            ParameterType  = ParameterType.Numeric,
                                            ObjectType     = typeof(byte),
                                        }
                                    },
                                    new UserDefinedMemberDescriptor()
                                    {
                                        ByteIndex = 31,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.GnssPositionInfo, ControllerIndex = 0 },
                                            Name          = "Method",
                                            ParameterType = ParameterType.Numeric,
                                            ObjectType    = typeof(byte),
                                        }
                                    },
                                    new UserDefinedMemberDescriptor()
                                    {
                                        ByteIndex = 32,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.GnssPositionInfo, ControllerIndex = 0 },
                                            Name          = "Integrity",
                                            ParameterType = ParameterType.Numeric,
                                            ObjectType    = typeof(byte),
                                        }
                                    },
                                    new UserDefinedMemberDescriptor()
                                    {
                                        ByteIndex = 33,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId    = new ParameterId() { Id = (uint)ParameterIds.GnssPositionInfo, ControllerIndex = 0 },
                                            Name           = "Number of SVs",
                                            ParameterType  = ParameterType.Numeric,
                                            ObjectType     = typeof(byte),
                                        }
                                    },
                                    new UserDefinedMemberDescriptor()
                                    {
                                        ByteIndex = 34,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId    = new ParameterId() { Id = (uint)ParameterIds.GnssPositionInfo, ControllerIndex = 0 },
                                            Name           = "Hdop",
                                            ParameterType  = ParameterType.Numeric,
                                            ObjectType     = typeof(ushort),
                                        }
                                    },
                                    new UserDefinedMemberDescriptor()
                                    {
                                        ByteIndex = 36,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId    = new ParameterId() { Id = (uint)ParameterIds.GnssPositionInfo, ControllerIndex = 0 },
                                            Name           = "Pdop",
                                            ParameterType  = ParameterType.Numeric,
                                            ObjectType     = typeof(ushort),
                                        }
                                    },
                                    new UserDefinedMemberDescriptor()
                                    {
                                        ByteIndex = 38,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId    = new ParameterId() { Id = (uint)ParameterIds.GnssPositionInfo, ControllerIndex = 0 },
                                            Name           = "Geoidal",
                                            ParameterType  = ParameterType.Numeric,
                                            ObjectType     = typeof(int),
                                        }
                                    }
                                }
                            }
                        }
                    },
                    new Parameter()
                    {
                        Description = new ParameterDescriptor()
                        {
                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.GradingImplementControl, ControllerIndex = 0 },
                            Name          = "Grading Implement Control",
                            ParameterType = ParameterType.Numeric,
                            ObjectType    = typeof(byte),
                        }
                    },
                    new Parameter()
                    {
                        Description = new ParameterDescriptor()
                        {
                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.RaiseGraderCrs, ControllerIndex = 0 },
                            Name          = "Raise Graiders Crs",
                            ParameterType = ParameterType.Numeric,
                            ObjectType    = typeof(byte),
                        }
                    },
                    new Parameter()
                    {
                        Description = new ParameterDescriptor()
                        {
                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.LowerGraderCrs, ControllerIndex = 0 },
                            Name          = "Lower Gradiers Crs",
                            ParameterType = ParameterType.Numeric,
                            ObjectType    = typeof(byte),
                        }
                    },
                    new Parameter()
                    {
                        Description = new ParameterDescriptor()
                        {
                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.ElevationSetPoint, ControllerIndex = 0 },
                            Name          = "Elevation Set Point",
                            ParameterType = ParameterType.Numeric,
                            ObjectType    = typeof(int),
                        }
                    },
                    new Parameter()
                    {
                        Description = new ParameterDescriptor()
                        {
                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.ControllerFeedback, ControllerIndex = 0 },
                            Name          = "Controller Feedback",
                            ParameterType = ParameterType.Numeric,
                            ObjectType    = typeof(uint),
                        }
                    },
                    new Parameter()
                    {
                        Description = new ParameterDescriptor()
                        {
                            ParameterId           = new ParameterId() { Id = (uint)ParameterIds.CogSogInfo, ControllerIndex = 0 },
                            Name                  = "Cog Sog Data",
                            ParameterType         = ParameterType.UserDefinedByteArray,
                            ObjectType            = typeof(byte[]),
                            ByteArrayDescriptor   = new UserDefinedParameterDescriptor()
                            {
                                NumberOfBytes = 5,
                                MemberDescriptions = new System.Collections.Generic.List<UserDefinedMemberDescriptor>()
                                {
                                    new UserDefinedMemberDescriptor()
                                    {
                                        // Matches CogSogInfo: a byte at 0, then ushorts at 1 and 3
                                        // with no alignment padding, since the layout is packed. 3
                                        // + 2 = 5 gives NumberOfBytes. The ushorts start at odd
                                        // offsets, so a reader must take them from those exact
                                        // positions rather than from aligned ones.
                                        ByteIndex = 0,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.CogSogInfo, ControllerIndex = 0 },
                                            Name          = "Cog Reference",
                                            ParameterType = ParameterType.Numeric,
                                            ObjectType    = typeof(byte),
                                        }
                                    },
                                    new UserDefinedMemberDescriptor()
                                    {
                                        ByteIndex = 1,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.CogSogInfo, ControllerIndex = 0 },
                                            Name          = "COG",
                                            ParameterType = ParameterType.Numeric,
                                            ObjectType    = typeof(ushort),
                                        }
                                    },
                                    new UserDefinedMemberDescriptor()
                                    {
                                        ByteIndex = 3,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.CogSogInfo, ControllerIndex = 0 },
                                            Name          =  "SOG",
                                            ParameterType = ParameterType.Numeric,
                                            ObjectType    = typeof(ushort),
                                        }
                                    }
                                }
                            }
                        }
                    },
                    new Parameter()
                    {
                        Description = new ParameterDescriptor()
                        {
                            ParameterId           = new ParameterId() { Id = (uint)ParameterIds.AutoPresetsTable, ControllerIndex = 0 },
                            Name                  = "Auto Presets Table",
                            ParameterType         = ParameterType.UserDefinedByteArray,
                            ObjectType            = typeof(byte[]),
                            ByteArrayDescriptor   = new UserDefinedParameterDescriptor()
                            {
                                NumberOfBytes = 4,
                                MemberDescriptions = new System.Collections.Generic.List<UserDefinedMemberDescriptor>()
                                {
                                    new UserDefinedMemberDescriptor()
                                    {
                                        // Matches AutoPresetsTable: two ushorts at 0 and 2, and 2
                                        // + 2 = 4 gives NumberOfBytes. A further preset pair would
                                        // go at offsets 4 and 6, with NumberOfBytes and the
                                        // class's FieldOffsets raised to match.
                                        ByteIndex = 0,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.AutoPresetsTable, ControllerIndex = 0 },
                                            Name          = "Preset 0 Min",
                                            ParameterType = ParameterType.Numeric,
                                            ObjectType    = typeof(ushort),
                                        }
                                    },
                                    new UserDefinedMemberDescriptor()
                                    {
                                        ByteIndex = 2,
                                        Description = new ParameterDescriptor()
                                        {
                                            ParameterId   = new ParameterId() { Id = (uint)ParameterIds.AutoPresetsTable, ControllerIndex = 0 },
                                            Name          = "Preset 0 Max",
                                            ParameterType = ParameterType.Numeric,
                                            ObjectType    = typeof(ushort),
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            };
        }
    }
}

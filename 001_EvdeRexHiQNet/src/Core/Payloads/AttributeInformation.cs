using EvdeRex.HiQNet.Core.DataTypes;
using System;
using System.Collections.Generic;
using System.Text;

namespace EvdeRex.HiQNet.Core.Payloads
{
    /// <summary>
    /// One attribute entry. It holds the ID, an optional status and, when both status and data are
    /// present, a type byte followed by the typed value.
    /// </summary>
    public class AttributeInformation : IByteArray
    {
        #region Public Properties
        
        /// <summary>
        /// Gets or sets the attribute ID.
        /// </summary>
        /// <value>
        /// The attribute id.
        /// </value>
        public UWORD AttributeId { get; set; }

        /// <summary>
        /// Gets or sets the attribute status.
        /// </summary>
        /// <value>
        /// The attribute status.
        /// </value>
        public UBYTE AttributeStatus { get; set; }

        /// <summary>
        /// Gets or sets the attribute data type.
        /// </summary>
        /// <value>
        /// The type of the attribute data.
        /// </value>
        public DataTypeEnum AttributeDataType { get; set; }

        /// <summary>
        /// Gets or sets the attribute data.
        /// </summary>
        /// <value>
        /// The attribute data.
        /// </value>
        public dynamic AttributeData { get; set; }

        #endregion

        #region Ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeInformation"/> class.
        /// </summary>
        public AttributeInformation()
        {
            
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeInformation"/> class.
        /// </summary>
        /// <param name="attributeId">The attribute id.</param>
        public AttributeInformation(UWORD attributeId)
        {
            this.AttributeId = attributeId;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributeInformation"/> class.
        /// </summary>
        /// <param name="attributeId">The attribute id.</param>
        /// <param name="attributeStatus">The attribute status.</param>
        public AttributeInformation(UWORD attributeId, UBYTE attributeStatus)
        {
            AttributeId = attributeId;
            AttributeStatus = attributeStatus;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// data must start at the type byte. Returns the number of bytes consumed, counting the
        /// type byte. When status is non-zero it reads nothing and returns 0. AttributeStatus must
        /// be set before calling.
        /// </summary>
        public int ExtractData(byte[] data)
        {
            int length = 0;

            // Only status zero carries a typed value. Any other status means the entry ends after
            // the status byte.
            if (this.AttributeStatus.Value == 0)
            {
                // data must hold at least the type byte, or indexing throws.
                UBYTE dataType = new UBYTE(data[0]);
                this.AttributeDataType = (DataTypeEnum)dataType.Value;

                //start data extraction
                switch ((int)this.AttributeDataType)
                {
                    case 1: //BOOLEAN
						this.AttributeData = new BOOLEAN(data.GetRange(1,1));
                        // Each length counts the type byte plus the fixed value size. For example,
                        // USHORT consumes 1 + 2 = 3 and ULLONG consumes 1 + 8 = 9.
                        length = 2;
                        break;
                    case 2: //UBYTE
                        this.AttributeData = new UBYTE(data.GetRange(1, 1));
                        length = 2;
                        break;
                    case 3: //USHORT
                        this.AttributeData = new UWORD(data.GetRange(1,2));
                        length = 3;
                        break;
                    case 4: //ULONG
                        this.AttributeData = new ULONG(data.GetRange(1, 4));
                        length = 5;
                        break;
                    case 5: //ULLONG
                        this.AttributeData = new ULLONG(data.GetRange(1, 8));
                        length = 9;
                        break;
                    case 6: //BYTE
                        this.AttributeData = new BYTE(data.GetRange(1, 1));
                        length = 2;
                        break;
                    case 7: //SHORT
						this.AttributeData = new WORD(data.GetRange(1,2));
                        length = 3;
                        break;
                    case 8: //LONG
						this.AttributeData = new LONG(data.GetRange(1,4));
                        length = 5;
                        break;
                    case 9: //LLONG
						this.AttributeData = new LLONG(data.GetRange(1,8));
                        length = 9;
                        break;
                    case 10: //TIMET
						this.AttributeData = new TIMET(data.GetRange(1,4));
                        length = 5;
                        break;

                    // BLOCK and STRING use length and extracted data are 2 different things.
                    case 11:
                    case 12:
                        // Both cases share one branch because their size is not fixed by the type
                        // code.
                        if (this.AttributeDataType == DataTypeEnum.BLOCK)
                        {
                            // The whole remainder is passed in, and the parsed value decides how
                            // much of it belongs to the value.
                            this.AttributeData = new BLOCK(data.GetRange(1));
                        }
                        else
                        {
                            this.AttributeData = new STRING(data.GetRange(1));
                        }

                        // The consumed size is the parsed value's serialised length plus one for
                        // the type byte. Callers add this to their offset, so it must match what
                        // was actually read.
                        length = this.AttributeData.GetBytes().Length + 1;
                        break;

                    case 13: //FLOAT
                        this.AttributeData = new FLOAT(data.GetRange(1, 4));
                        length = 5;
                        break;
                    
                    case 14: //DOUBLE
                        Console.WriteLine("The recieved type is: DOUBLE");
                        this.AttributeData = new DOUBLE(data.GetRange(1, 8));
                        length = 9;
						break;
					case 15: //HIQNET UNIQUE ID
						Console.WriteLine("The recieved type is: HIQNET UNIQUE ID");
						this.AttributeData = new HiQNetUniqueID(data.GetRange(1,8));
						length = 9;
						break;
					default:
						// An unknown type code throws. Parsing cannot continue, because the size
						// of this value, and so every later offset, is unknown.
						throw new UnknownDataType();
                }
            }

            return length;
        }
        #endregion

        #region IByteArray Members

        /// <summary>
        /// Writes the ID, then the status if set, then the type byte and value only when data is
        /// also present. This order must mirror ExtractData and the payload parsers.
        /// </summary>
        public byte[] GetBytes()
        {
            List<byte[]> commandParts = new List<byte[]>();
            commandParts.Add(this.AttributeId.GetBytes());
            if (this.AttributeStatus != null)
            {
                commandParts.Add(this.AttributeStatus.GetBytes());
                if (this.AttributeData != null)
                {
                    // The type code goes out as a single byte, matching the one type byte that
                    // ExtractData reads.
                    commandParts.Add(new byte[] { (byte)this.AttributeDataType });
                    commandParts.Add(this.AttributeData.GetBytes());
                }
            }

            // The sum of the part lengths is the total buffer size handed to
            // GenerateCommandFromList.
            int length = 0;
            commandParts.ForEach(ba => length += ba.Length);

            return commandParts.GenerateCommandFromList(length);
        }

        #endregion
    }
}

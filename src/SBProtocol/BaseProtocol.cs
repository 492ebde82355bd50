/*
 * Frames outgoing commands and checks incoming packets over a SerComms link. Send takes a
 * command's bytes, appends a two-byte checksum of every byte from index 2 on, and passes the
 * result to SendRaw. DataReceived checks that trailing checksum before the CommandObjFactory
 * builds a response command from the bytes. SetComms has to be called before Send or the checksum
 * methods, because they report through the stored SerComms.
 */
using System;
using System.Linq;
using Abacus.Common;

namespace SBProtocol
{
    public class BaseProtocol
    {

        SerComms SComms;

        CommandObjFactory cmdFact;

        public BaseProtocol(CommandObjFactory cf)
        {
            this.cmdFact = cf;
        }

        /// <summary>
        /// Validates and retrieves a command object by the raw response. 
        /// The command objs format must conform to expected byte formatting as per the flow specification.
        /// Failing to do so will result in Failure of this function with appropriate exception.
        /// </summary>
        /// <param name="rxc"></param>
        /// <returns></returns>
        public virtual BaseCommand DataReceived(RxContainer rxc)
        {
            try
            {
                // Every failure below, including this one, is rewrapped in the catch with a
                // prefix, so callers only see a plain Exception.
                if (rxc.Data == null)
                {
                    throw new Exception("this dosent validate - rxc.Data==null");
                }

                if (!IsCheckSumOK(rxc.Data))
                {
                    throw new Exception("does not validate, bad checksum");
                }

                return this.cmdFact.CreateResponseCommand(rxc.Data);
            }
            catch (Exception x)
            {
                throw new Exception("BaseProtocol: failure doesnt validate: " + x.Message);
            }

        }

        public void SetComms(SerComms scomms)
        {
            SComms = scomms;
        }

        public void Send(BaseCommand bc)
        {
            this.SComms.SendRaw(AttachCheckSum(bc.FromObjToBytes()));
        }


        /// <summary>
        /// relays the message to the supplied SerComms objs AddMessage
        /// </summary>
        /// <param name="mc"></param>
        /// <param name="mess"></param>
        public void AddMessage(MessClass mc, string mess)
        {
            this.SComms.AddMessage(mc, mess);
        }

        
        /// <summary>
        /// performs simple checksum on supplied data buffer and returns a copy of the buffer with the checksum attached
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public byte[] AttachCheckSum(Byte[] data)
        {
            try
            {

                byte checksum = 0;


                // Bytes 0 and 1 are left out of the sum, and the byte total wraps past 255.
                for (int i = 2; i < data.Length; i++)
                {
                    byte thisNumber = data[i];
                    checksum += thisNumber;
                }

                // Builds a new array two bytes longer, so the caller's buffer is not changed.
                Byte[] newArr = new byte[data.Length + 2];

                Array.Copy(data, 0, newArr, 0, data.Length);

                byte[] csumBytes = BaseCommand.IntToBCD(checksum);

                newArr[data.Length] = csumBytes[1];
                newArr[data.Length + 1] = csumBytes[0];


                return newArr;
            }
            catch (Exception x)
            {
                this.AddMessage(MessClass.ERROR, "failure in AttachCheckSum: " + x.Message);
            }
            // Reached only after a failure was logged, so callers get null instead of a packet.
            return null;
        }


        /// <summary>
        /// performs a simple checksum operation on supplied buffer.
        /// it uses the final two bytes as the check sum, calculates the checksum of the
        /// preceding bytes from byte index 2 onwards , and returns the comparison property.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public bool IsCheckSumOK(byte[] data)
        {
            
            ushort chkSum;
       
            try
            {
                // The last two bytes are decoded as the expected sum, with byte Length-2 weighted
                // by 0x10.
                chkSum = BaseCommand.FromBCDToUInt16(data, data.Length - 2);


                byte csmTest = 0;

                // Sums the same range AttachCheckSum uses, from index 2 up to but not including
                // the two checksum bytes.
                for (int i = 2; i < data.Length - 2; i++)
                {
                    byte thisNumber = data[i];

                    csmTest += thisNumber;
                }

                if (csmTest == chkSum)
                {
                    this.AddMessage(MessClass.NOTE, "Validate checksum - OK");
                    return true;
                }
                this.AddMessage(MessClass.ERROR, "Validate checksum - False: dumping - ");

            }

            catch (Exception x)
            {
                this.AddMessage(MessClass.ERROR, "Bad failure: " + x.Message);
            }
            // A mismatch, or any exception such as a buffer shorter than two bytes, ends here as
            // false after a log message.
            return false;
        }




       
    }
}

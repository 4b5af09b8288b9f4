/*
 * Holds a ranking entry's user name plus binary-data and mii byte lists; the constructor calls
 * Reset so every field starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace NexPlugin
{
    public class Ranking2CommonData {
        internal List<byte> binaryData;
        internal string userName;
        internal List<byte> mii;

        public Ranking2CommonData() {
            Reset();
        }


        public String GetUserName() { 
            return userName;
        }
    
        public void SetUserName(String userName_) { 
            userName = userName_;
        }

        /// <summary>
        /// Returns the list itself, so a caller's edits change this object's mii.
        /// </summary>
        public List<byte> GetMii() {
            return mii;
        }


        public List<byte> GetBinaryData() {
            return binaryData;
        }

        public void SetBinaryData(List<byte> binaryData_) {
            // A null argument becomes an empty list, keeping binaryData non-null for ToString's
            // ToArray call.
            if(binaryData_ == null) {
                binaryData_ = new List<byte>();
            }
            this.binaryData = binaryData_;
        }

        public void Reset() {
            SetUserName(string.Empty);
            this.binaryData = new List<byte>();
            this.mii = new List<byte>();
        }

        public void Trace() {
        }

        public override string ToString() {
            // BitConverter.ToString writes bytes as dash-separated hex, e.g. bytes 1 and 255 give
            // 01-FF; an empty list gives an empty string.
            return string.Format("Ranking2CommonData: (userName={0}, binaryData=({1}), mii=({2}))", userName, BitConverter.ToString(binaryData.ToArray()), BitConverter.ToString(mii.ToArray()));
         }
    }
}

namespace ElveRo.WebCommUtils.Comm.UsbDriver
{
    using System;
    using System.Text;
    using System.Runtime.InteropServices;

    /// <summary>
    /// StringDescriptor data structure returned by GetStringDescriptor.
    /// Used to get more information on an USB device.
    /// </summary>
    public struct StringDescriptor
    {
        public byte bLength;
        public byte bDescriptorType;

        public override string ToString()
        {
            // A StringDescriptor is assumed to sit at the start of a larger native buffer; the
            // text starts right after the two header bytes.
            string str;
            unsafe
            {
            fixed (void* p = &this)
            {
            IntPtr ptr = new IntPtr(p) + 2; //offset: Don't read bLength and bDescriptorType
            // Descriptor type 3 is the USB string descriptor, holding UTF-16LE text; e.g. bLength
            // 10 gives (10 - 2) / 2 = 4 characters.
            if (this.bDescriptorType == 3)
            {
                str = Marshal.PtrToStringUni(ptr, (this.bLength - 2)/ 2);
            }else{
                // Any other type is read as UTF-8 over bLength - 2 bytes.
                byte[] dest = new byte[this.bLength - 2];
                Marshal.Copy(ptr, dest, 0, dest.Length);
                str = Encoding.UTF8.GetString(dest);
            }
            }
            }
            
            return str;
        }

        /// <summary>
        /// Get the address of this instance's bString. It is up to the user to fix the array length.
        /// </summary>
        /// <returns></returns>
        private IntPtr GetPointerAsInt()
        {
            unsafe
            {
                // Pins this struct so its address can be taken; the pointer outlives the fixed
                // block, so it is valid only while the instance does not move.
                fixed (void* p = &this) 
                {
                    return new IntPtr(p);
                }
            }
        }

        public string DataAsHex()
        {
            unsafe
            {
                fixed (void* ptr = &this)
                {
                    byte* pByte = (byte*)ptr;
                    StringBuilder sb = new StringBuilder();

                    // Prints bLength - 2 bytes following the header as space-separated hex, e.g.
                    // "41 00 42 00 ".
                    for(int i = 0; i < this.bLength - 2; i++)
                    {
                        sb.Append(string.Format("{0:x2} ", *(pByte + 2 + i )));
                    }
                    return sb.ToString();
                }
            }
        }
    }
}

/*
 * Holds AccessToken, WID and a list of PCInfo that is null until set.
 */
using System;
using System.Collections.Generic;

namespace LO_ClientNetwork
{
    public class C2W_DISASSEMBLE_PC
    {
        public string AccessToken { get; set; }
        public UInt64 WID { get; set; }
        public List<PCInfo> PCInfoList { get; set; }
    }
}

/*
 * Plain data holder pairing a model name and VCP code with integer options, which start out null.
 */
using System.Collections.Generic;

namespace MilaZa.UserControls
{
    public class VcpTag
    {
        public string ModelName { get; set; }
        public int VcpCode { get; set; }
        public List<int> Options { get; set; }
    }
}

/*
 * Treats two elements as equal when their element ids are equal, and hashes by the id's integer
 * value so the hash agrees with that equality.
 */
using Autodesk.Revit.DB;
using System.Collections.Generic;

namespace ToolBox.GridCrop.Auxiliar
{
    public class CategoryComparer : IEqualityComparer<Element>
    {
        public bool Equals(Element x, Element y)
        {
            if (x.Id == null || y.Id == null) return false;
            return x.Id.Equals(y.Id);
        }

        public int GetHashCode(Element obj) => obj.Id.IntegerValue;
    }
}

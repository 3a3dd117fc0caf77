/*
 * Contract for any object that exposes a settable integer group id.
 */
using UnityEngine;

namespace Dorrefen
{
    public interface IProcWithGroupId
    {
        int groupId { get; set; }
    }
}

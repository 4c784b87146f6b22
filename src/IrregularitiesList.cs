using System.Collections.Generic;
using UnityEngine;

public class IrregularitiesList : MonoBehaviour
{
    /// <summary>Lists of irregularities: none, minor and dangerous</summary>
    public List<string> NoIrregularities;
    public List<string> MinorInfraction;
    public List<string> DangerousIrregularities;
}

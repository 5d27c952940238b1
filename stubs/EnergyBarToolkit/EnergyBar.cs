// Stands in for Energy Bar Toolkit (EnergyBar values, FilledRendererUGUI colour, MadPanel) and Mad Level Manager's namespace.
using UnityEngine;

namespace EnergyBarToolkit
{
    public class EnergyBar : MonoBehaviour
    {
        public int valueMin = 0, valueMax = 100, valueCurrent = 100;
        public void SetValueMin(int value) { valueMin = value; }
        public void SetValueMax(int value) { valueMax = value; }
        public void SetValueCurrent(int value) { valueCurrent = value; }
    }

    public class FilledRendererUGUI : MonoBehaviour { public Color spriteBarColor = Color.white; }

    public class MadPanel : MonoBehaviour { }
}

namespace MadLevelManager { internal class MadLevelManagerStandIn { } }

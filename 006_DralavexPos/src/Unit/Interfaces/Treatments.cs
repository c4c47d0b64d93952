using System;
using System.Collections.Generic;
using System.Drawing;

namespace Dralavex.Pos.Unit.Interfaces
{
    /// <summary>
    /// A named treatment: a sequence of program steps run one after the other.
    /// </summary>
    [Serializable]
    public abstract class TreatmentBase
    {
        protected TreatmentBase(string name)
        {
            Name = name;
        }

        public string Name { get; set; }

        public string UnitName { get; set; }

        public Image Image { get; set; }
    }

    [Serializable]
    public class MotorTreatment : TreatmentBase
    {
        private List<MotorProgram> steps = new List<MotorProgram>();

        public MotorTreatment(string name)
            : base(name)
        {
        }

        /// <summary>Appends a step; steps run in the order they were added.</summary>
        public void AddStep(MotorProgram program)
        {
            steps.Add(program);
        }
    }

    [Serializable]
    public class MotorMxTreatment : TreatmentBase
    {
        private List<MotorMxProgram> steps = new List<MotorMxProgram>();

        public MotorMxTreatment(string name)
            : base(name)
        {
        }

        /// <summary>Appends a step; steps run in the order they were added.</summary>
        public void AddStep(MotorMxProgram program)
        {
            steps.Add(program);
        }
    }

    [Serializable]
    public class OsseoMotorTreatment : TreatmentBase
    {
        private List<OsseoMotorProgram> steps = new List<OsseoMotorProgram>();

        public OsseoMotorTreatment(string name)
            : base(name)
        {
        }

        /// <summary>Appends a step; steps run in the order they were added.</summary>
        public void AddStep(OsseoMotorProgram program)
        {
            steps.Add(program);
        }
    }
}

/*
 * Names a control group; two groups are equal when their names match, and a shared DEFAULT group
 * is named default.
 */
namespace EvteNex.ClientInterface.ControlCommon
{
    using System.ComponentModel;

    class ControlGroup
    {
        public static ControlGroup DEFAULT = new ControlGroup(name: "default");

        public string Name { get; private set; }

        public ControlGroup([Localizable(false)] string name)
        {
            this.Name = name;
        }

        public override int GetHashCode()
        {
            return HashCode.Calculate(HashCode.INITIAL_HASH, this.Name);
        }

        public override bool Equals(object obj)
        {
            if (this == obj)
            {
                return true;
            }

            ControlGroup controlGroup = obj as ControlGroup;
            // Names compare ordinally and case-sensitively, so default and Default are different
            // groups.
            return controlGroup != null && this.Name.Equals(controlGroup.Name);
        }

        [Localizable(false)]
        public override string ToString()
        {
            // For example the default group prints as ControlGroup(default).
            return string.Format("ControlGroup({0})", this.Name);
        }
    }
}

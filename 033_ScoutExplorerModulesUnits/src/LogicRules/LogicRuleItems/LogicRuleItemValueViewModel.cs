/*
 * Wraps one selectable value of a logic rule item: a fixed integer code, plus display text that
 * can be replaced at run time with a change notification. Equality and hashing use only the code,
 * so two instances with the same code but different text compare equal.
 */
using Scout.Infrastructure.Client;

namespace Scout.Explorer.Modules.Units.LogicRules.LogicRuleItems
{
    public sealed class LogicRuleItemValueViewModel : ViewModelBase
    {
        public readonly int Value;

        private string _valueDisplayText;

        public string ValueDisplayText
        {
            get { return _valueDisplayText; }
            set
            {
                _valueDisplayText = value;
                RaisePropertyChanged(nameof(ValueDisplayText));
            }
        }

        public LogicRuleItemValueViewModel(int value, string valueDisplayText)
        {
            Value = value;
            _valueDisplayText = valueDisplayText;
        }

        public override bool Equals(object obj)
        {
            var other = obj as LogicRuleItemValueViewModel;

            if (other == null)
            {
                return false;
            }

            return Equals(other);
        }

        public override int GetHashCode()
        {
            // The code itself is the hash, which keeps it consistent with Equals.
            return Value;
        }

        private bool Equals(LogicRuleItemValueViewModel other)
        {
            return Value == other.Value;
        }
    }
}

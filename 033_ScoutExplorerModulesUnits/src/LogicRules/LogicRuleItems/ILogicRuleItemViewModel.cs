using System.Windows.Media;
using System.Collections.ObjectModel;

namespace Scout.Explorer.Modules.Units.LogicRules.LogicRuleItems {
    /// <summary>
    /// Exposes the editable value of one logic rule for binding in the view.
    /// </summary>
    public interface ILogicRuleItemViewModel {
        /// <summary>
        /// Значение правила
        /// </summary>
        string ItemDisplayText { get; }

        /// <summary>
        /// Список возможных значений правила
        /// </summary>
        ObservableCollection<LogicRuleItemValueViewModel> Values { get; }

        /// <summary>
        /// Выбранное значение правила
        /// </summary>
        LogicRuleItemValueViewModel SelectedValue { get; set; }

        /// <summary>
        /// Цвет текста блока.
        /// </summary>
        SolidColorBrush Foreground { get; }

        /// <summary>
        /// Флаг, указывающий на то, что во вьюмоделе возможно выбрать только одно значение.
        /// </summary>
        bool IsReadOnly { get; }

        /// <summary>
        /// Флаг, указывающий на то, изменялось ли текущее правило.
        /// </summary>
        bool IsChanged { get; }

        /// <summary>
        /// Commits SelectedValue; IsChanged reports whether there is anything to commit.
        /// </summary>
        void Save();

        /// <summary>
        /// Discards edits to SelectedValue since the last Save.
        /// </summary>
        void CancelChanges();
    }
}

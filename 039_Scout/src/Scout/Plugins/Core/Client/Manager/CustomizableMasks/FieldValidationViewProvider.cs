/*
 * Supplies the show and edit views for field validation custom data. Both view methods build a
 * FieldValidationViewModel over either the stored data or the defaults from
 * FieldValidationCustomData.GetDefaultData. They wrap it in a FieldValidationView and return both
 * in a ViewInfo. GetCustomData later reads the edited data back from that same view model, so it
 * returns data only for view models of that type. Both mass-edit members return null.
 */
using System;
using Scout.Plugins.Core.Client.DomainObjectCustomData.View;
using Scout.Plugins.Core.DomainObjectCustomData;
using Scout.Infrastructure.Client.View;
using System.Windows;
using Scout.Plugins.Core.Client.DomainObjectCustomData;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.CustomizableMasks;
using Scout.Plugins.Core.CustomizableMasks.Data;
using Scout.Plugins.Core.CoreDomainObjects;

namespace Scout.Plugins.Core.Client.Manager.CustomizableMasks
{
    public class FieldValidationViewProvider :
        IEditCustomDataViewProvider, IShowCustomDataViewProvider
    {
        #region Implementation of IShowCustomDataViewProvider

        public ViewInfo GetViewToShow(CustomDataResponse customDataResponse)
        {
            // A null response yields no view at all, rather than a view over defaults.
            if (customDataResponse == null)
            {
                return null;
            }

            // Defaults are used unless the response passes both checks below.
            var customData = GetDefaultData();

            if (customDataResponse.CustomData != null &&
                customDataResponse.CustomData.CustomDataType == FieldValidationIds.FieldValidationCustomTypeId)
            {
                // Stored data is taken only for companies and departments; a matching type id on
                // any other domain object still shows the defaults. When Data holds some other
                // type, the as cast gives null and the view model receives null.
                if (customDataResponse.CustomData.DomainObjectType == CoreDomainObject.Company ||
                    customDataResponse.CustomData.DomainObjectType == CoreDomainObject.Department)
                {
                    customData = customDataResponse.CustomData.Data as FieldValidationCustomData;
                }
            }

            FieldValidationViewModel viewModel = new FieldValidationViewModel(customData);

            var view = new FieldValidationView() { ViewModel = viewModel };

            return new ViewInfo() { ViewModel = viewModel, View = view };
        }

        public string GetTitle()
        {
            return Plugins.Core.Client.Manager.Localization.Strings.MaskValidationUpdateTitle;
        }

        public Guid GetCustomDataType()
        {
            return FieldValidationIds.FieldValidationCustomTypeId;
        }

        #endregion

        #region Implementation of IEditCustomDataViewProvider

        /// <summary>
        /// Follows the same selection rules as GetViewToShow, so both modes open on identical data
        /// for a given response.
        /// </summary>
        public ViewInfo GetViewToEdit(CustomDataResponse customData)
        {
            if (customData == null)
            {
                return null;
            }

            var data = GetDefaultData();

            if (customData.CustomData != null &&
                customData.CustomData.CustomDataType == FieldValidationIds.FieldValidationCustomTypeId)
            {
                if (customData.CustomData.DomainObjectType == CoreDomainObject.Company ||
                    customData.CustomData.DomainObjectType == CoreDomainObject.Department)
                {
                    data = customData.CustomData.Data as FieldValidationCustomData;
                }
            }

            FieldValidationViewModel viewModel = new FieldValidationViewModel(data);

            var view = new FieldValidationView() { ViewModel = viewModel };

            return new ViewInfo() { ViewModel = viewModel, View = view };
        }

        /// <summary>
        /// Метод, возвращающий пользовательские данные, настроенные в представлении. 
        /// </summary>
        /// <param name="viewModel">
        /// Модель представления.
        /// </param>
        /// <returns>
        /// Пользовательские данные.
        /// </returns>
        public ICustomData GetCustomData(ViewModelBase viewModel)
        {
            // Any other view model type, or null, gives null instead of an exception.
            var model = viewModel as FieldValidationViewModel;

            if (model != null)
            {
                return model.GetCustomData();
            }

            return null;
        }

        /// <summary>
        /// Returns null, producing neither a mass-edit view nor an edited collection.
        /// </summary>
        public ViewInfo GetViewToMassEdit(CustomDataResponse[] customDataCollection)
        {
            return null;
        }

        public CustomDataCollection ApplyMassEdit(ViewModelBase viewModel,
            CustomDataCollection customDataCollection)
        {
            return null;
        }

        #endregion

        #region Implementation of IDefaultCustomDataProvider

        public bool IsCreationTimeAvailable
        {
            get { return true; }
        }

        public ICustomData GetDefaultCustomData()
        {
            return GetDefaultData();
        }

        /// <summary>
        /// Shared by GetDefaultCustomData and both view methods, so all three start from the same
        /// default source.
        /// </summary>
        private static FieldValidationCustomData GetDefaultData()
        {
            return FieldValidationCustomData.GetDefaultData();
        }

        #endregion
    }
}

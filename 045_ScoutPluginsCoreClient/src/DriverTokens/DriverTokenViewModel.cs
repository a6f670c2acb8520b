/*
 * Wraps a driver token DTO for binding, exposing its Id, Data and TokenSystemId and setting
 * IsChanged plus a property notification whenever a setter actually alters the wrapped object.
 * With no DTO, getters return 0, null or Guid.Empty and setters do nothing.
 */
using System;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Drivers;

namespace Scout.Plugins.Core.Client.DriverTokens
{
    public class DriverTokenViewModel : ViewModelBase
    {
        private volatile DriverTokenDto _driverTokenDto;

        public DriverTokenViewModel(DriverTokenDto driverTokenDto)
        {
            this._driverTokenDto = driverTokenDto;
        }

        public bool IsNew
        {
            get
            {
                // A token counts as new while its Id is 0, which is also what Id returns when no
                // DTO is wrapped.
                return this.Id == 0;
            }
        }

        public int Id
        {
            get
            {
                return this._driverTokenDto == null ? 0 : this._driverTokenDto.Id;
            }
            set
            {
                // Skipping equal values keeps IsChanged false and avoids notifications when a
                // binding writes back the same Id.
                if (_driverTokenDto == null
                    || _driverTokenDto.Id == value)
                    return;

                _driverTokenDto.Id = value;
                this.IsChanged = true;

                this.RaisePropertyChanged("Id");
            }
        }

        public string Data
        {
            get
            {
                return this._driverTokenDto == null ? null : this._driverTokenDto.Data;
            }
            set
            {
                if (_driverTokenDto == null
                    || _driverTokenDto.Data == value)
                    return;

                _driverTokenDto.Data = value;
                this.IsChanged = true;

                this.RaisePropertyChanged("Data");
                this.RaisePropertyChanged("DataString");
            }
        }

        public Guid TokenSystemId
        {
            get
            {
                return this._driverTokenDto == null ? Guid.Empty : this._driverTokenDto.TokenSystemId;
            }
            set
            {
                if (_driverTokenDto == null
                    || _driverTokenDto.TokenSystemId == value)
                    return;

                _driverTokenDto.TokenSystemId = value;
                this.IsChanged = true;

                this.RaisePropertyChanged("TokenSystemId");
            }
        }

        public DriverTokenDto Token
        {
            // Returns the wrapped DTO itself, so edits made through the setters are already
            // visible on it without copying back.
            get { return _driverTokenDto; }
        }
    }
}

using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Scout.Infrastructure.Client;
using Scout.Plugins.Core.Positions;
using Scout.Plugins.Core.Scopes;

namespace Scout.Plugins.Core.Client.Manager.Users
{
    /// <summary>
    ///     The shared position view model.
    /// </summary>
    public class SharedPositionViewModel : ViewModelBase
    {
        /// <summary>
        ///     The _position.
        /// </summary>
        private readonly PositionDto _position;

        /// <summary>
        ///     The _is editable.
        /// </summary>
        private bool _isEditable;

        /// <summary>
        ///     The _is shared.
        /// </summary>
        private bool _isShared;

        /// <summary>
        ///     Initializes a new instance of the <see cref="SharedPositionViewModel" /> class.
        /// </summary>
        /// <param name="position">
        ///     The position.
        /// </param>
        /// <param name="availableScopes">
        ///     The available scopes.
        /// </param>
        /// <param name="userAssignedPositions">
        ///     The user assigned positions.
        /// </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public SharedPositionViewModel(PositionDto position, IEnumerable<ScopeDto> availableScopes,
            IEnumerable<PositionDto> userAssignedPositions)
        {
            // One matcher carries the position for both lookups below, so they compare against the
            // same PositionDto.
            var matcher = new PositionMatcher();
            matcher.position = position;
            _position = matcher.position;
            // A position counts as shared when any of the user's assigned positions has the same
            // PositionId. With an empty list it is false.
            _isShared = userAssignedPositions.Any<PositionDto>(matcher.MatchesPosition);
            // The position is editable only when an available scope has the position's OwnerId as
            // its ScopeId and its Role is PositionRole.Manage. Both conditions must hold on the same
            // scope.
            _isEditable = availableScopes.Any<ScopeDto>(matcher.IsOwnerManagerScope);
            // The fields were written directly, not through the setters, so one notification is
            // raised for all properties.
            RaiseAllPropertiesChanged();
        }

        /// <summary>
        ///     Gets the id.
        /// </summary>
        public int Id
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _position.PositionId; }
        }

        /// <summary>
        ///     Gets the name.
        /// </summary>
        public string Name
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _position.Name; }
        }

        /// <summary>
        ///     Gets the description.
        /// </summary>
        public string Description
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _position.Description; }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether is shared.
        /// </summary>
        public bool IsShared
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isShared; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isShared = value;
                // The change is raised for every assignment, even when the value is the same.
                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(6754));
            }
        }

        /// <summary>
        ///     Gets or sets a value indicating whether is editable.
        /// </summary>
        public bool IsEditable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isEditable; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                _isEditable = value;
                RaisePropertyChanged(StringTable.StringLookup.GetResourceString(6774));
            }
        }

        private sealed class PositionMatcher
        {
            public PositionDto position;

            [MethodImpl(MethodImplOptions.NoInlining)]
            public PositionMatcher()
            {
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool MatchesPosition(PositionDto p)
            {
                // Positions are matched by id only, so two different PositionDto instances with
                // the same PositionId count as equal.
                return p.PositionId == position.PositionId;
            }

            [MethodImpl(MethodImplOptions.NoInlining)]
            internal bool IsOwnerManagerScope(ScopeDto s)
            {
                return s.ScopeId == position.OwnerId && s.Role == PositionRole.Manage;
            }
        }
    }
}

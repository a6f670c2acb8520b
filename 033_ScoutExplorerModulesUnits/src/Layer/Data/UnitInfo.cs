using Scout.Infrastructure.Client.Drawing;
using Scout.Infrastructure.Geo;
using Scout.Plugins.Core.Client.Units;
using Scout.Plugins.Map.Client.Animation;
using System.Windows;

namespace Scout.Explorer.Modules.Units.Layer.Data
{
	class UnitInfo
	{
		// Идентификатор объекта

		public int Id;

		// Информация о юните

		public UnitViewModel Unit;

		// Изображение юнита

		public ImageInfo UnitImage;

		public Location? Location;

		// Сигнатура юнита

		public UnitSignatureInfo? Signature;

		// Данные для анимации значка юнита

		public MapObjectAnimation Animation;

		// Информация о расположении юнита на карте

		public Thickness Margin;

		/// <summary>
		/// When set, the icon uses the animation's angle.
		/// </summary>
		public bool UseAnimationAngle = false;

		public bool IsSelected = false;
	}
}

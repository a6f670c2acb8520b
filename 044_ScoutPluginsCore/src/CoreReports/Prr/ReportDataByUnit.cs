using ScoutHeader = Scout.Plugins.Core.CoreReports.ScoutReportHeader;

namespace Scout.Plugins.Core.CoreReports.Prr
{
  using System;

  /// <summary>
  /// One row of the per-vehicle section of the toll-road report; the reader and writer store its
  /// fields in a fixed order that must stay in step.
  /// </summary>
  public class ReportDataByUnit
  {
    /// <summary>
    /// Name of the department (or vehicle) the row is grouped under; ScopeId below carries its Id.
    /// </summary>
    public string ScopeName { get; set; }

    public string UnitName { get; set; }

    /// <summary>
    /// Пробег по платным дорогам
    /// </summary>
    public Double MileageOnPaymentRoad { get; set; }

    /// <summary>
    /// Пробег по дорогам других категорий
    /// </summary>
    public double MileageOnRemainingRoad { get; set; }

    /// <summary>
    /// Общий пробег, МЛ.
    /// </summary>
    public double Mileage { get; set; }

    /// <summary>
    /// Процент пробега по платным дорогам(а)
    /// </summary>
    public double PersentMileageOnPaymentRoad { get; set; }

    /// <summary>
    /// Процент пробега по дорогам других категорий (в)
    /// </summary>
    public double PersentMileageOnRemainingRoad { get; set; }

    /// <summary>
    /// Стоимость, руб
    /// </summary>
    public double Cost { get; set; }

    /// <summary>
    /// Id ТС (или подразделения), к данным которого принадлежит запись.
    /// </summary>
    public Int32 ScopeId { get; set; }
  }
}

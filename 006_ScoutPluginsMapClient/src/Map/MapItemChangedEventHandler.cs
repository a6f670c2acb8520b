namespace Scout.Plugins.Map.Client.Map
{
    /// <summary>
    /// Представляет метод, который будет обрабатывать события изменения состояния элемента карты.
    /// </summary>
    /// <param name="sender">Инициатор события.</param>
    /// <param name="e">Данные события.</param>
    public delegate void MapItemChangedEventHandler(object sender, MapItemChangedEventArgs e);
}

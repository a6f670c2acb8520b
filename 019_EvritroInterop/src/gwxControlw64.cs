namespace Evritro.Interop {
    using System.Runtime.InteropServices;
    using System;
    
    
    /// <summary>
    ///_IGWControlEvents_Event
    ///October 11, 2024 - 11:15:29 am
    ///</summary>
    [ComVisible(false)]
    [ComEventInterface(typeof(_IGWControlEvents), typeof(_IGWControlEvents_EventProvider))]
    public interface _IGWControlEvents_Event {
        
        /// <summary>
        ///MouseAction
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        event _IGWControlEvents_MouseActionEventHandler MouseAction;
        
        /// <summary>
        ///SelfDraw
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        event _IGWControlEvents_SelfDrawEventHandler SelfDraw;
        
        /// <summary>
        /// Raised with the geographic bounds of an area picked on the map, given in the order
        /// South, West, North, East. The handler returns nothing, so it cannot cancel or change the
        /// selection. The shown code does not say whether the values are degrees or map units.
        /// </summary>
        event _IGWControlEvents_SelectEventHandler Select;
        
        /// <summary>
        ///KeyboardAction
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        event _IGWControlEvents_KeyboardActionEventHandler KeyboardAction;
        
        /// <summary>
        ///RouteProgress
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        event _IGWControlEvents_RouteProgressEventHandler RouteProgress;
        
        /// <summary>
        ///DrawCoordGrid
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        event _IGWControlEvents_DrawCoordGridEventHandler DrawCoordGrid;
    }
    
    /// <param name="Action">[in]输入参数</param>
    /// <param name="uMsg">[in]输入参数</param>
    /// <param name="KeyCode">[in]输入参数</param>
    /// <param name="bHandled">[out]输出参数</param>
    /// <summary>
    ///_IGWControlEvents_KeyboardActionEventHandler
    ///October 11, 2024 - 11:15:29 am
    ///</summary>
    public delegate void _IGWControlEvents_KeyboardActionEventHandler(GWX_KeyboardAction Action, int uMsg, int KeyCode, [Out()] out int bHandled);
    
    /// <param name="Action">[in]输入参数</param>
    /// <param name="uMsg">[in]输入参数</param>
    /// <param name="x">[in]输入参数</param>
    /// <param name="y">[in]输入参数</param>
    /// <param name="bHandled">[out]输出参数</param>
    /// <summary>
    ///_IGWControlEvents_MouseActionEventHandler
    ///October 11, 2024 - 11:15:29 am
    ///</summary>
    public delegate void _IGWControlEvents_MouseActionEventHandler(tagGWX_MouseAction Action, int uMsg, int x, int y, [Out()] out int bHandled);
    
    /// <param name="PercentDone">[in]输入参数</param>
    /// <param name="CanContinue">[in, out]输入参数</param>
    /// <summary>
    ///_IGWControlEvents_RouteProgressEventHandler
    ///October 11, 2024 - 11:15:29 am
    ///</summary>
    public delegate void _IGWControlEvents_RouteProgressEventHandler(int PercentDone, [In()] [Out()] ref int CanContinue);
    
    /// <param name="South">[in]输入参数</param>
    /// <param name="West">[in]输入参数</param>
    /// <param name="North">[in]输入参数</param>
    /// <param name="East">[in]输入参数</param>
    /// <summary>
    ///_IGWControlEvents_SelectEventHandler
    ///October 11, 2024 - 11:15:29 am
    ///</summary>
    public delegate void _IGWControlEvents_SelectEventHandler(double South, double West, double North, double East);
    
    /// <param name="hDC">[in]输入参数</param>
    /// <param name="left">[in]输入参数</param>
    /// <param name="top">[in]输入参数</param>
    /// <param name="right">[in]输入参数</param>
    /// <param name="bottom">[in]输入参数</param>
    /// <summary>
    ///_IGWControlEvents_SelfDrawEventHandler
    ///October 11, 2024 - 11:15:29 am
    ///</summary>
    public delegate void _IGWControlEvents_SelfDrawEventHandler(int hDC, int left, int top, int right, int bottom);

    /// <summary>
    ///GWX_DBF2MapResult
    ///October 11, 2024 - 11:15:29 am
    ///</summary>
    [TypeLibType(((short)(0)))]
    public enum tagGWX_DBF2MapResult : int {
        
        /// <summary>
        ///GWX_DBF2Map_Ok
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_DBF2Map_Ok = 0,
        
        /// <summary>
        ///GWX_DBF2Map_MapNoAttached
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_DBF2Map_MapNoAttached = 1,
        
        /// <summary>
        ///GWX_DBF2Map_BadStyle
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_DBF2Map_BadStyle = 2,
        
        /// <summary>
        ///GWX_DBF2Map_DBFNotFound
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_DBF2Map_DBFNotFound = 3,
        
        /// <summary>
        ///GWX_DBF2Map_ServerError
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_DBF2Map_ServerError = 4,
    }
    
    /// <summary>
    ///GWX_MapType
    ///October 11, 2024 - 11:15:29 am
    ///</summary>
    [TypeLibType(((short)(0)))]
    public enum tagGWX_MapType : int {
        
        /// <summary>
        ///GWX_MapTypeChart
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_MapTypeChart = 0,
        
        /// <summary>
        ///GWX_MapTypeChart1
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_MapTypeChart1 = 1,
        
        /// <summary>
        ///GWX_MapTypePlan
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_MapTypePlan = 2,
        
        /// <summary>
        ///GWX_MapTypeTopo
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_MapTypeTopo = 3,
    }
    
    /// <summary>
    ///GWX_MouseAction
    ///October 11, 2024 - 11:15:29 am
    ///</summary>
    [TypeLibType(((short)(0)))]
    public enum tagGWX_MouseAction : int {
        
        /// <summary>
        ///GWX_LButtonDown
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_LButtonDown = 1,
        
        /// <summary>
        ///GWX_RButtonDown
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_RButtonDown = 2,
        
        /// <summary>
        ///GWX_LButtonUp
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_LButtonUp = 4,
        
        /// <summary>
        ///GWX_RButtonUp
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_RButtonUp = 8,
        
        /// <summary>
        ///GWX_MouseMove
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_MouseMove = 16,
        
        /// <summary>
        ///GWX_LButtonDblClk
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_LButtonDblClk = 32,
        
        /// <summary>
        ///GWX_RButtonDblClk
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_RButtonDblClk = 64,

        // The names the map control's users (024) call the same actions by.
        GWX_MA_LDown = GWX_LButtonDown,
        GWX_MA_RDown = GWX_RButtonDown,
        GWX_MA_LUp = GWX_LButtonUp,
        GWX_MA_RUp = GWX_RButtonUp,
        GWX_MA_Move = GWX_MouseMove,
    }
    
    /// <summary>
    ///GWX_ObjectType
    ///October 11, 2024 - 11:15:29 am
    ///</summary>
    [TypeLibType(((short)(0)))]
    public enum tagGWX_ObjectType : int {
        
        /// <summary>
        ///GWX_GeoObject
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_GeoObject = 0,
        
        /// <summary>
        ///GWX_DBObject
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_DBObject = 1,
        
        /// <summary>
        ///GWX_GraphicObject
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_GraphicObject = 2,
        
        /// <summary>
        ///GWX_DBConObject
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_DBConObject = 3,
        
        /// <summary>
        ///GWX_UnknownObject
        ///October 11, 2024 - 11:15:29 am
        ///</summary>
        GWX_UnknownObject = -1,
    }
}

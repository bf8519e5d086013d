using System;
using System.Runtime.InteropServices;
using Elnerex.UsageLog.Common;
using Elnerex.IO.Log;
using System.Xml.Serialization;


namespace Elnerex.UsageLog.Client.Environment
{
	#region public class EnvironmentInfo

	/// <summary>
	/// Class to hold information about the environment in which
	/// the MindManager application resides
	/// </summary>
	[GuidAttribute("5B96BBDE-0A3C-499C-84D2-D174A2166890")]
	[ClassInterface(ClassInterfaceType.None)]
	public class EnvironmentInfo : IEnvironmentInfo
	{
		#region data

		/// <summary>
		/// Each part is optional and may be null. Initialize fills only the OS, memory, disk, video
		/// and application parts, plus the subscription.
		/// </summary>
		private OperatingSystemInfo _operatingSystemInfo;
		private PhysicalMemoryInfo _physicalMemoryInfo;
		private HardDiskInfo _hardDiskInfo;
		private VideoInfo _videoInfo;
		private MindManagerInfo _mindManagerInfo;
		private WindowInfo _mmWindowInfo;
		private WindowInfo _wmWindowInfo;
		private AddInsInfo _addInsInfo;
		private QatInfo _mmQatInfo;
		private QatInfo _wmQatInfo;
		private RibbonInfo _mmRibbonInfo;
		private RibbonInfo _wmRibbonInfo;
		private PanAndZoomInfo _panAndZoomInfo;
		private PurchasedStatusInfo _purchasedStateInfo;
		private TaskPaneInfo _taskPaneInfo;
		private AutomaticSignInInfo _automaticSignInInfo;
		/// <summary>
		/// The constructors never set the subscription. Only Initialize or its setter does.
		/// </summary>
		private SubscriptionInfo _subscriptionInfo;

		#endregion //data

		#region constructor

		/// <summary>
		/// Default constructor for the EnvironmentInfo class
		/// </summary>
		public EnvironmentInfo()
			: this(null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null)
		{
		}

		/// <summary>
		/// Constructor for the EnvironmentInfo class
		/// </summary>
		/// <param name="osInfo">Operating system data, see OperatingSystemInfo class</param>
		/// <param name="memoryInfo">System memory data, see PhysicalMemoryInfo class</param>
		/// <param name="hdInfo">Hard disk data, see HardDiskInfo class</param>
		/// <param name="videoInfo">Video (i.e. displays attached) data, see VideoInfo class</param>
		/// <param name="mmInfo">MindManager application data, see MindManagerInfo class</param>
		/// <param name="mmWindowInfo">MindManager window data, see WindowInfo class</param>
		/// <param name="wmWindowInfo">Workspace window data, see WindowInfo class</param>
		/// <param name="mmQatInfo">MindManager QAT contents data, see QatInfo class</param>
		/// <param name="wmQatInfo">Workspace QAT contents data, see QatInfo class</param>
		/// <param name="mmRibbonInfo">MindManager Ribbon window data, see RibbonInfo class</param>
		/// <param name="wmRibbonInfo">Workspace Ribbon window data, see RibbonInfo class</param>
		/// <param name="panAndZoomInfo">Pan and Zoom data, see PanAndZoomInfo class</param>
		/// <param name="taskPaneInfo">TaskPane data, see TaskPaneInfo class</param>
		/// <param name="addInsInfo">Addins data, see AddInsInfo class</param>
		/// <param name="purchasedStateInfo">Purchased Status data, see PurchasedStatusInfo class</param>
		/// <param name="automaticSignInfo">Automatic Sign In data, see AutomaticSignInInfo class</param> 
		public EnvironmentInfo(  OperatingSystemInfo osInfo
								,PhysicalMemoryInfo memoryInfo
								,HardDiskInfo hdInfo
								,VideoInfo videoInfo
								,MindManagerInfo mmInfo
								,WindowInfo mmWindowInfo
								,WindowInfo wmWindowInfo
								,QatInfo mmQatInfo
								,QatInfo wmQatInfo
								,RibbonInfo mmRibbonInfo
								,RibbonInfo wmRibbonInfo
								,PanAndZoomInfo panAndZoomInfo
								,TaskPaneInfo taskPaneInfo
								,AddInsInfo addInsInfo
								,PurchasedStatusInfo purchasedStateInfo
								,AutomaticSignInInfo automaticSignInfo)
		{
			// Each argument is stored by reference as given, with no null checks.
			_operatingSystemInfo = osInfo;
			_physicalMemoryInfo = memoryInfo;
			_hardDiskInfo = hdInfo;
			_videoInfo = videoInfo;
			_mindManagerInfo = mmInfo;
			_mmWindowInfo = mmWindowInfo;
			_wmWindowInfo = wmWindowInfo;
			_mmQatInfo = mmQatInfo;
			_wmQatInfo = wmQatInfo;
			_mmRibbonInfo = mmRibbonInfo;
			_wmRibbonInfo = wmRibbonInfo;
			_panAndZoomInfo = panAndZoomInfo;
			_taskPaneInfo = taskPaneInfo;
			_addInsInfo = addInsInfo;
			_purchasedStateInfo = purchasedStateInfo;
			_automaticSignInInfo = automaticSignInfo;
		}

		#endregion //constructor

		#region methods

		/// <summary>
		/// Initializes all the POD data with the exception of the 
		/// UI data:
		///		MindMagagerWindow - WindowInfo class
		///		WorkspaceManagerWindow - WindowInfo class
		///		MindManagerQat - QatInfo class
		///		WorkspaceManagerQat - ... 
		///		MindManagerRibbon - RibbonInfo class
		///		WorkspaceManagerRibbon - ...  
		///		PanAndZoom - PanAndZoomInfo class
		///		TaskPane - TaskPaneInfo class
		///		AddInsInfo - AddInsInfo class
		/// </summary>
		public void Initialize(SubscriptionInfo subscriptionInfo)
		{
			// Each part is rebuilt from scratch, so calling this again throws away values set
			// earlier through the setters.
			_operatingSystemInfo = new OperatingSystemInfo();
			_operatingSystemInfo.Initialize();
			_physicalMemoryInfo = new PhysicalMemoryInfo();
			_physicalMemoryInfo.Initialize();
			_hardDiskInfo = new HardDiskInfo();
			_hardDiskInfo.Initialize();
			// Screen.AllScreens is read here, so the result depends on the display setup at the
			// moment of the call.
			_videoInfo = new VideoInfo();
			_videoInfo.Initialize();
			_mindManagerInfo = new MindManagerInfo();
			_mindManagerInfo.Initialize();
			// The caller's object is stored as given. It may be null.
			_subscriptionInfo = subscriptionInfo;
		}

		#endregion //methods

		#region accessors

		/// <summary>
		/// Gets or sets the operating system information
		/// </summary>
		public OperatingSystemInfo OperatingSystem
		{
			get { return _operatingSystemInfo; }
			set { _operatingSystemInfo = value; }
		}

		/// <summary>
		/// Gets or sets the physical memory information
		/// </summary>
		public PhysicalMemoryInfo PhysicalMemory
		{
			get { return _physicalMemoryInfo; }
			set { _physicalMemoryInfo = value; }
		}

		/// <summary>
		/// Gets or sets the hard disk information
		/// </summary>
		public HardDiskInfo HardDisk
		{
			get { return _hardDiskInfo; }
			set { _hardDiskInfo = value; }
		}

		/// <summary>
		/// Gets or sets the video information
		/// </summary>
		public VideoInfo Video
		{
			get { return _videoInfo; }
			set { _videoInfo = value; }
		}

		/// <summary>
		/// Gets or sets the MindManager application information
		/// </summary>
		public MindManagerInfo MindManager
		{
			get { return _mindManagerInfo; }
			set { _mindManagerInfo = value; }
		}

		/// <summary>
		/// Gets or sets the MindManager window information
		/// </summary>
		public WindowInfo MindManagerWindow
		{
			get { return _mmWindowInfo; }
			set { _mmWindowInfo = value; }
		}

		/// <summary>
		/// Gets or sets the Workspace window information
		/// </summary>
		public WindowInfo WorkspaceManagerWindow
		{
			get { return _wmWindowInfo; }
			set { _wmWindowInfo = value; }
		}

		/// <summary>
		/// Gets or sets the MindManager add-ins information
		/// </summary>
		public AddInsInfo AddInsInfo
		{
			// The window, QAT, ribbon, pan and zoom, task pane, add-in, purchase and sign-in parts
			// are never filled by Initialize. They stay null unless a caller assigns them.
			get { return _addInsInfo; }
			set { _addInsInfo = value; }
		}

		/// <summary>
		/// Gets or sets the MindManager QAT contents information
		/// </summary>
		public QatInfo MindManagerQat
		{
			get { return _mmQatInfo; }
			set { _mmQatInfo = value; }
		}

		/// <summary>
		/// Gets or sets the Workspace QAT contents information
		/// </summary>
		public QatInfo WorkspaceManagerQat
		{
			get { return _wmQatInfo; }
			set { _wmQatInfo = value; }
		}

		/// <summary>
		/// Gets or sets the MindManager Ribbon information
		/// </summary>
		public RibbonInfo MindManagerRibbon
		{
			get { return _mmRibbonInfo; }
			set { _mmRibbonInfo = value; }
		}

		/// <summary>
		/// Gets or sets the Workspace Ribbon information
		/// </summary>
		public RibbonInfo WorkspaceManagerRibbon
		{
			get { return _wmRibbonInfo; }
			set { _wmRibbonInfo = value; }
		}

		/// <summary>
		/// Gets or sets the Pan And Zoom information
		/// </summary>
		public PanAndZoomInfo PanAndZoom
		{
			get { return _panAndZoomInfo; }
			set { _panAndZoomInfo = value; }
		}

		/// <summary>
		/// Gets or sets the Purchased State information
		/// </summary>
		public PurchasedStatusInfo PurchasedState
		{
			get { return _purchasedStateInfo; }
			set { _purchasedStateInfo = value; }
		}

		/// <summary>
		/// Gets or sets the Automatic Sign In information
		/// </summary>
		public AutomaticSignInInfo AutomaticSignIn
		{
			get { return _automaticSignInInfo; }
			set { _automaticSignInInfo = value; }
		}

		/// <summary>
		/// Gets or sets the TaskPane information
		/// </summary>
		public TaskPaneInfo TaskPane
		{
			get { return _taskPaneInfo; }
			set { _taskPaneInfo = value; }
		}

		/// <summary>
		/// Gets or sets the Subscription information
		/// </summary>
		public SubscriptionInfo SubscriptionInfo
		{
			get { return _subscriptionInfo; }
			set { _subscriptionInfo = value; }
		}

		#endregion //accessors
	}
	#endregion //public class EnvironmentInfo
}

#pragma warning disable 1591
//------------------------------------------------------------------------------
// Stands in for the Resource class that Xamarin.Android generates from Resources/ at build time.
// The values are the ids that aapt gives these resources; the Android stand-in in stubs/ finds
// this class through ResourceDesignerAttribute and reads the resources by these names.
//------------------------------------------------------------------------------

[assembly: global::Android.Runtime.ResourceDesignerAttribute("Priterex.Droid.Resource", IsApplication=true)]

namespace Priterex.Droid
{
	
	public partial class Resource
	{
		
		public partial class Array
		{
			
			// aapt resource value: 0x7F040000
			public const int mod_num_piso_entries = 2130968576;
		}
		
		public partial class Drawable
		{
			
			// aapt resource value: 0x7F020000
			public const int l_1_closed = 2130837504;
			
			// aapt resource value: 0x7F020001
			public const int l_1_open = 2130837505;
			
			// aapt resource value: 0x7F020002
			public const int l_2_closed = 2130837506;
			
			// aapt resource value: 0x7F020003
			public const int l_2_open = 2130837507;
			
			// aapt resource value: 0x7F020004
			public const int l_3_closed = 2130837508;
			
			// aapt resource value: 0x7F020005
			public const int l_3_open = 2130837509;
			
			// aapt resource value: 0x7F020006
			public const int l_4_closed = 2130837510;
			
			// aapt resource value: 0x7F020007
			public const int l_4_open = 2130837511;
			
			// aapt resource value: 0x7F020008
			public const int l_5_closed = 2130837512;
			
			// aapt resource value: 0x7F020009
			public const int l_5_open = 2130837513;
			
			// aapt resource value: 0x7F02000A
			public const int l_6_closed = 2130837514;
			
			// aapt resource value: 0x7F02000B
			public const int l_6_open = 2130837515;
			
			// aapt resource value: 0x7F02000C
			public const int l_7_closed = 2130837516;
			
			// aapt resource value: 0x7F02000D
			public const int l_7_open = 2130837517;
			
			// aapt resource value: 0x7F02000E
			public const int pauseBtn = 2130837518;
			
			// aapt resource value: 0x7F02000F
			public const int playBtn = 2130837519;
		}
		
		public partial class Id
		{
			
			// aapt resource value: 0x7F060011
			public const int abajoBtn = 2131099665;
			
			// aapt resource value: 0x7F060010
			public const int arribaBtn = 2131099664;
			
			// aapt resource value: 0x7F06000F
			public const int button1122 = 2131099663;
			
			// aapt resource value: 0x7F06000D
			public const int button1124 = 2131099661;
			
			// aapt resource value: 0x7F060014
			public const int chatButtonLeftSide = 2131099668;
			
			// aapt resource value: 0x7F060001
			public const int content = 2131099649;
			
			// aapt resource value: 0x7F06000B
			public const int editTextTime = 2131099659;
			
			// aapt resource value: 0x7F060016
			public const int helpButton = 2131099670;
			
			// aapt resource value: 0x7F060007
			public const int imageView1112 = 2131099655;
			
			// aapt resource value: 0x7F060006
			public const int imageView1314 = 2131099654;
			
			// aapt resource value: 0x7F060005
			public const int imageView1516 = 2131099653;
			
			// aapt resource value: 0x7F060004
			public const int imageView1718 = 2131099652;
			
			// aapt resource value: 0x7F060003
			public const int imageView1920 = 2131099651;
			
			// aapt resource value: 0x7F060009
			public const int imageView8 = 2131099657;
			
			// aapt resource value: 0x7F060008
			public const int imageView910 = 2131099656;
			
			// aapt resource value: 0x7F060002
			public const int linearLayout15 = 2131099650;
			
			// aapt resource value: 0x7F060013
			public const int linearLayout151 = 2131099667;
			
			// aapt resource value: 0x7F060012
			public const int pausaBtn = 2131099666;
			
			// aapt resource value: 0x7F060015
			public const int playBtn = 2131099669;
			
			// aapt resource value: 0x7F060000
			public const int root = 2131099648;
			
			// aapt resource value: 0x7F06000A
			public const int spinner21 = 2131099658;
			
			// aapt resource value: 0x7F06000C
			public const int textMessage = 2131099660;
			
			// aapt resource value: 0x7F06000E
			public const int textView233 = 2131099662;
		}
		
		public partial class Layout
		{
			
			// aapt resource value: 0x7F030000
			public const int activity_help = 2130903040;
			
			// aapt resource value: 0x7F030001
			public const int activity_previewsimulator = 2130903041;
			
			// aapt resource value: 0x7F030002
			public const int activity_simulator = 2130903042;
			
			// aapt resource value: 0x7F030003
			public const int my_spinner_item = 2130903043;
		}
	}
}
#pragma warning restore 1591

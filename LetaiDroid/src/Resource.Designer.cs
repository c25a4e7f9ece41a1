#pragma warning disable 1591

namespace Letai.Droid {
    
    
    /// <summary>
    ///  Auto-generated code-helper, do not edit
    /// </summary>
    public partial class Resource {
        
        public class Id {
            
            // aapt resource value: 0x7f0a0000
            public const int ButtonUpdateOffline = 2131361792;
            
            // aapt resource value: 0x7f0a0001
            public const int ImageViewAccountType = 2131361793;
            
            // aapt resource value: 0x7f0a0002
            public const int LinearInternetTraffic = 2131361794;
            
            // aapt resource value: 0x7f0a0003
            public const int LinearLogIn = 2131361795;
            
            // aapt resource value: 0x7f0a0004
            public const int LinearLogo = 2131361796;
            
            // aapt resource value: 0x7f0a0005
            public const int LinearOffline = 2131361797;
            
            // aapt resource value: 0x7f0a0006
            public const int LinearPhoneContainer = 2131361798;
            
            // aapt resource value: 0x7f0a0007
            public const int TextViewBalance = 2131361799;
            
            // aapt resource value: 0x7f0a0008
            public const int TextViewMessageContent = 2131361800;
            
            // aapt resource value: 0x7f0a0009
            public const int TextViewPhoneNumber = 2131361801;
            
            // aapt resource value: 0x7f0a000a
            public const int TextViewProgressCircleMinutes = 2131361802;
            
            // aapt resource value: 0x7f0a000b
            public const int TextViewProgressCircleMinutesTitle = 2131361803;
            
            // aapt resource value: 0x7f0a000c
            public const int TextViewProgressCircleSms = 2131361804;
            
            // aapt resource value: 0x7f0a000d
            public const int TextViewProgressCircleSmsTitle = 2131361805;
            
            // aapt resource value: 0x7f0a000e
            public const int TextViewProgressCircleTraffic = 2131361806;
            
            // aapt resource value: 0x7f0a000f
            public const int TextViewProgressCircleTrafficTitle = 2131361807;
            
            // aapt resource value: 0x7f0a0010
            public const int TextViewTime = 2131361808;
            
            // aapt resource value: 0x7f0a0011
            public const int okButton = 2131361809;
            
            // aapt resource value: 0x7f0a0012
            public const int refreshImageView = 2131361810;
            
            // aapt resource value: 0x7f0a0013
            public const int spinnerAccounts = 2131361811;
            
            // aapt resource value: 0x7f0a0014
            public const int tvGb = 2131361812;
            
            // aapt resource value: 0x7f0a0015
            public const int tvGbLabel = 2131361813;
            
            // aapt resource value: 0x7f0a0016
            public const int tvMin = 2131361814;
            
            // aapt resource value: 0x7f0a0017
            public const int tvMinLabel = 2131361815;
            
            // aapt resource value: 0x7f0a0018
            public const int tvMinutes = 2131361816;
            
            // aapt resource value: 0x7f0a0019
            public const int tvMobileBalance = 2131361817;
            
            // aapt resource value: 0x7f0a001a
            public const int tvMobileBalanceNumber = 2131361818;
            
            // aapt resource value: 0x7f0a001b
            public const int tvMobileRubleSign = 2131361819;
            
            // aapt resource value: 0x7f0a001c
            public const int tvSms = 2131361820;
            
            // aapt resource value: 0x7f0a001d
            public const int tvSmsLabel = 2131361821;
            
            // aapt resource value: 0x7f0a001e
            public const int widgetBottom = 2131361822;
            
            // aapt resource value: 0x7f0a001f
            public const int widgetErrorText = 2131361823;
            
            // aapt resource value: 0x7f0a0020
            public const int widgetMessages = 2131361824;
            
            // aapt resource value: 0x7f0a0021
            public const int widgetProgressBar = 2131361825;
            
            // aapt resource value: 0x7f0a0022
            public const int widgetRelativeLayout = 2131361826;
            
            // aapt resource value: 0x7f0a0023
            public const int widgetStatusMessageTextView = 2131361827;
            
            // aapt resource value: 0x7f0a0024
            public const int widgetUpdateTextView = 2131361828;
            
            // aapt resource value: 0x7f0a0025
            public const int widget_update_icon = 2131361829;
            
            static Id() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Id() {
            }
        }
        
        public class Layout {
            
            // aapt resource value: 0x7f0c0000
            public const int Widget = 2131492864;
            
            // aapt resource value: 0x7f0c0001
            public const int WidgetBigTransparent = 2131492865;
            
            // aapt resource value: 0x7f0c0002
            public const int WidgetSmall = 2131492866;
            
            // aapt resource value: 0x7f0c0003
            public const int WidgetSmallTransparent = 2131492867;
            
            // aapt resource value: 0x7f0c0004
            public const int configureLayout = 2131492868;
            
            // aapt resource value: 0x7f0c0005
            public const int widgetBig = 2131492869;
            
            static Layout() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Layout() {
            }
        }
        
        public partial class Styleable {
            
            static Styleable() {
                ActionBar = new int[] {
                        2130903084,
                        2130903085,
                        2130903086,
                        2130903145,
                        2130903146,
                        2130903147,
                        2130903148,
                        2130903149,
                        2130903150,
                        2130903162,
                        2130903166,
                        2130903167,
                        2130903178,
                        2130903196,
                        2130903197,
                        2130903201,
                        2130903202,
                        2130903203,
                        2130903208,
                        2130903214,
                        2130903246,
                        2130903268,
                        2130903283,
                        2130903287,
                        2130903288,
                        2130903325,
                        2130903328,
                        2130903372,
                        2130903382};
                
                ActionBarLayout = new int[] {
                        16842931};
                
                ActionMenuItemView = new int[] {
                        16843071};
                
                ActionMenuView = new int[] {
                        -1};
                
                ActionMode = new int[] {
                        2130903084,
                        2130903085,
                        2130903128,
                        2130903196,
                        2130903328,
                        2130903382};
                
                ActivityChooserView = new int[] {
                        2130903181,
                        2130903209};
                
                AlertDialog = new int[] {
                        16842994,
                        2130903105,
                        2130903236,
                        2130903237,
                        2130903265,
                        2130903309,
                        2130903310};
                
                AppBarLayout = new int[] {
                        16842964,
                        2130903178,
                        2130903182};
                
                AppBarLayoutStates = new int[] {
                        2130903319,
                        2130903320};
                
                AppBarLayout_Layout = new int[] {
                        2130903232,
                        2130903233};
                
                AppCompatImageView = new int[] {
                        16843033,
                        2130903316,
                        2130903370,
                        2130903371};
                
                AppCompatSeekBar = new int[] {
                        16843074,
                        2130903367,
                        2130903368,
                        2130903369};
                
                AppCompatTextHelper = new int[] {
                        16842804,
                        16843117,
                        16843118,
                        16843119,
                        16843120,
                        16843666,
                        16843667};
                
                AppCompatTextView = new int[] {
                        16842804,
                        2130903350};
                
                AppCompatTheme = new int[] {
                        16842839,
                        16842926,
                        2130903040,
                        2130903041,
                        2130903042,
                        2130903043,
                        2130903044,
                        2130903045,
                        2130903046,
                        2130903047,
                        2130903048,
                        2130903049,
                        2130903050,
                        2130903051,
                        2130903052,
                        2130903054,
                        2130903055,
                        2130903056,
                        2130903057,
                        2130903058,
                        2130903059,
                        2130903060,
                        2130903061,
                        2130903062,
                        2130903063,
                        2130903064,
                        2130903065,
                        2130903066,
                        2130903067,
                        2130903068,
                        2130903069,
                        2130903070,
                        2130903073,
                        2130903074,
                        2130903075,
                        2130903076,
                        2130903077,
                        2130903083,
                        2130903096,
                        2130903099,
                        2130903100,
                        2130903101,
                        2130903102,
                        2130903103,
                        2130903107,
                        2130903108,
                        2130903124,
                        2130903125,
                        2130903134,
                        2130903135,
                        2130903136,
                        2130903137,
                        2130903138,
                        2130903139,
                        2130903140,
                        2130903141,
                        2130903143,
                        2130903157,
                        2130903164,
                        2130903165,
                        2130903168,
                        2130903170,
                        2130903173,
                        2130903174,
                        2130903175,
                        2130903176,
                        2130903177,
                        2130903201,
                        2130903207,
                        2130903234,
                        2130903235,
                        2130903238,
                        2130903239,
                        2130903240,
                        2130903241,
                        2130903242,
                        2130903243,
                        2130903244,
                        2130903274,
                        2130903275,
                        2130903276,
                        2130903282,
                        2130903284,
                        2130903291,
                        2130903292,
                        2130903293,
                        2130903294,
                        2130903302,
                        2130903303,
                        2130903304,
                        2130903305,
                        2130903313,
                        2130903314,
                        2130903332,
                        2130903351,
                        2130903352,
                        2130903353,
                        2130903354,
                        2130903355,
                        2130903356,
                        2130903357,
                        2130903358,
                        2130903359,
                        2130903361,
                        2130903384,
                        2130903385,
                        2130903399,
                        2130903400,
                        2130903401,
                        2130903402,
                        2130903403,
                        2130903404,
                        2130903405,
                        2130903406,
                        2130903407,
                        2130903408};
                
                BottomNavigationView = new int[] {
                        2130903178,
                        2130903212,
                        2130903213,
                        2130903216,
                        2130903264};
                
                BottomSheetBehavior_Layout = new int[] {
                        2130903091,
                        2130903093,
                        2130903094};
                
                ButtonBarLayout = new int[] {
                        2130903078};
                
                CardView = new int[] {
                        16843071,
                        16843072,
                        2130903118,
                        2130903119,
                        2130903120,
                        2130903121,
                        2130903122,
                        2130903123,
                        2130903151,
                        2130903152,
                        2130903153,
                        2130903154,
                        2130903155};
                
                CollapsingToolbarLayout = new int[] {
                        2130903131,
                        2130903132,
                        2130903156,
                        2130903183,
                        2130903184,
                        2130903185,
                        2130903186,
                        2130903187,
                        2130903188,
                        2130903189,
                        2130903298,
                        2130903299,
                        2130903322,
                        2130903372,
                        2130903373,
                        2130903383};
                
                CollapsingToolbarLayout_Layout = new int[] {
                        2130903227,
                        2130903228};
                
                ColorStateListItem = new int[] {
                        16843173,
                        16843551,
                        2130903079};
                
                CompoundButton = new int[] {
                        16843015,
                        2130903109,
                        2130903110};
                
                CoordinatorLayout = new int[] {
                        2130903217,
                        2130903321};
                
                CoordinatorLayout_Layout = new int[] {
                        16842931,
                        2130903224,
                        2130903225,
                        2130903226,
                        2130903229,
                        2130903230,
                        2130903231};
                
                DesignTheme = new int[] {
                        2130903097,
                        2130903098,
                        2130903360};
                
                DrawerArrowToggle = new int[] {
                        2130903081,
                        2130903082,
                        2130903089,
                        2130903133,
                        2130903171,
                        2130903193,
                        2130903312,
                        2130903363};
                
                FloatingActionButton = new int[] {
                        2130903087,
                        2130903088,
                        2130903095,
                        2130903178,
                        2130903191,
                        2130903286,
                        2130903296,
                        2130903396};
                
                FloatingActionButton_Behavior_Layout = new int[] {
                        2130903090};
                
                ForegroundLinearLayout = new int[] {
                        16843017,
                        16843264,
                        2130903192};
                
                LinearLayoutCompat = new int[] {
                        16842927,
                        16842948,
                        16843046,
                        16843047,
                        16843048,
                        2130903167,
                        2130903169,
                        2130903251,
                        2130903307};
                
                LinearLayoutCompat_Layout = new int[] {
                        16842931,
                        16842996,
                        16842997,
                        16843137};
                
                ListPopupWindow = new int[] {
                        16843436,
                        16843437};
                
                LoadingImageView = new int[] {
                        2130903126,
                        2130903205,
                        2130903206};
                
                MapAttrs = new int[] {
                        2130903080,
                        2130903111,
                        2130903112,
                        2130903113,
                        2130903114,
                        2130903115,
                        2130903116,
                        2130903117,
                        2130903218,
                        2130903219,
                        2130903220,
                        2130903221,
                        2130903245,
                        2130903248,
                        2130903389,
                        2130903390,
                        2130903391,
                        2130903392,
                        2130903393,
                        2130903394,
                        2130903395,
                        2130903397,
                        2130903409};
                
                MediaRouteButton = new int[] {
                        16843071,
                        16843072,
                        2130903109,
                        2130903190};
                
                MenuGroup = new int[] {
                        16842766,
                        16842960,
                        16843156,
                        16843230,
                        16843231,
                        16843232};
                
                MenuItem = new int[] {
                        16842754,
                        16842766,
                        16842960,
                        16843014,
                        16843156,
                        16843230,
                        16843231,
                        16843233,
                        16843234,
                        16843235,
                        16843236,
                        16843237,
                        16843375,
                        2130903053,
                        2130903071,
                        2130903072,
                        2130903306};
                
                MenuView = new int[] {
                        16842926,
                        16843052,
                        16843053,
                        16843054,
                        16843055,
                        16843056,
                        16843057,
                        2130903285,
                        2130903323};
                
                NavigationView = new int[] {
                        16842964,
                        16842973,
                        16843039,
                        2130903178,
                        2130903195,
                        2130903212,
                        2130903213,
                        2130903215,
                        2130903216,
                        2130903264};
                
                PopupWindow = new int[] {
                        16843126,
                        16843465,
                        2130903269};
                
                PopupWindowBackgroundState = new int[] {
                        2130903318};
                
                RecycleListView = new int[] {
                        2130903270,
                        2130903273};
                
                RecyclerView = new int[] {
                        16842948,
                        16842993,
                        2130903223,
                        2130903295,
                        2130903311,
                        2130903317};
                
                ScrimInsetsFrameLayout = new int[] {
                        2130903210};
                
                ScrollingViewBehavior_Layout = new int[] {
                        2130903092};
                
                SearchView = new int[] {
                        16842970,
                        16843039,
                        16843296,
                        16843364,
                        2130903127,
                        2130903144,
                        2130903163,
                        2130903194,
                        2130903204,
                        2130903222,
                        2130903289,
                        2130903290,
                        2130903300,
                        2130903301,
                        2130903324,
                        2130903329,
                        2130903398};
                
                SignInButton = new int[] {
                        2130903106,
                        2130903142,
                        2130903297};
                
                SnackbarLayout = new int[] {
                        16843039,
                        2130903178,
                        2130903249};
                
                Spinner = new int[] {
                        16842930,
                        16843126,
                        16843131,
                        16843362,
                        2130903283};
                
                SwitchCompat = new int[] {
                        16843044,
                        16843045,
                        16843074,
                        2130903308,
                        2130903315,
                        2130903330,
                        2130903331,
                        2130903333,
                        2130903364,
                        2130903365,
                        2130903366,
                        2130903386,
                        2130903387,
                        2130903388};
                
                TabItem = new int[] {
                        16842754,
                        16842994,
                        16843087};
                
                TabLayout = new int[] {
                        2130903334,
                        2130903335,
                        2130903336,
                        2130903337,
                        2130903338,
                        2130903339,
                        2130903340,
                        2130903341,
                        2130903342,
                        2130903343,
                        2130903344,
                        2130903345,
                        2130903346,
                        2130903347,
                        2130903348,
                        2130903349};
                
                TextAppearance = new int[] {
                        16842901,
                        16842902,
                        16842903,
                        16842904,
                        16842906,
                        16843105,
                        16843106,
                        16843107,
                        16843108,
                        2130903350};
                
                TextInputLayout = new int[] {
                        16842906,
                        16843088,
                        2130903158,
                        2130903159,
                        2130903160,
                        2130903161,
                        2130903179,
                        2130903180,
                        2130903198,
                        2130903199,
                        2130903200,
                        2130903277,
                        2130903278,
                        2130903279,
                        2130903280,
                        2130903281};
                
                Toolbar = new int[] {
                        16842927,
                        16843072,
                        2130903104,
                        2130903129,
                        2130903130,
                        2130903145,
                        2130903146,
                        2130903147,
                        2130903148,
                        2130903149,
                        2130903150,
                        2130903246,
                        2130903247,
                        2130903250,
                        2130903266,
                        2130903267,
                        2130903283,
                        2130903325,
                        2130903326,
                        2130903327,
                        2130903372,
                        2130903374,
                        2130903375,
                        2130903376,
                        2130903377,
                        2130903378,
                        2130903379,
                        2130903380,
                        2130903381};
                
                View = new int[] {
                        16842752,
                        16842970,
                        2130903271,
                        2130903272,
                        2130903362};
                
                ViewBackgroundHelper = new int[] {
                        16842964,
                        2130903087,
                        2130903088};
                
                ViewStubCompat = new int[] {
                        16842960,
                        16842994,
                        16842995};
                
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            public static int[] ActionBar;
            
            public static int[] ActionBarLayout;
            
            public static int[] ActionMenuItemView;
            
            public static int[] ActionMenuView;
            
            public static int[] ActionMode;
            
            public static int[] ActivityChooserView;
            
            public static int[] AlertDialog;
            
            public static int[] AppBarLayout;
            
            public static int[] AppBarLayoutStates;
            
            public static int[] AppBarLayout_Layout;
            
            public static int[] AppCompatImageView;
            
            public static int[] AppCompatSeekBar;
            
            public static int[] AppCompatTextHelper;
            
            public static int[] AppCompatTextView;
            
            public static int[] AppCompatTheme;
            
            public static int[] BottomNavigationView;
            
            public static int[] BottomSheetBehavior_Layout;
            
            public static int[] ButtonBarLayout;
            
            public static int[] CardView;
            
            public static int[] CollapsingToolbarLayout;
            
            public static int[] CollapsingToolbarLayout_Layout;
            
            public static int[] ColorStateListItem;
            
            public static int[] CompoundButton;
            
            public static int[] CoordinatorLayout;
            
            public static int[] CoordinatorLayout_Layout;
            
            public static int[] DesignTheme;
            
            public static int[] DrawerArrowToggle;
            
            public static int[] FloatingActionButton;
            
            public static int[] FloatingActionButton_Behavior_Layout;
            
            public static int[] ForegroundLinearLayout;
            
            public static int[] LinearLayoutCompat;
            
            public static int[] LinearLayoutCompat_Layout;
            
            public static int[] ListPopupWindow;
            
            public static int[] LoadingImageView;
            
            public static int[] MapAttrs;
            
            public static int[] MediaRouteButton;
            
            public static int[] MenuGroup;
            
            public static int[] MenuItem;
            
            public static int[] MenuView;
            
            public static int[] NavigationView;
            
            public static int[] PopupWindow;
            
            public static int[] PopupWindowBackgroundState;
            
            public static int[] RecycleListView;
            
            public static int[] RecyclerView;
            
            public static int[] ScrimInsetsFrameLayout;
            
            public static int[] ScrollingViewBehavior_Layout;
            
            public static int[] SearchView;
            
            public static int[] SignInButton;
            
            public static int[] SnackbarLayout;
            
            public static int[] Spinner;
            
            public static int[] SwitchCompat;
            
            public static int[] TabItem;
            
            public static int[] TabLayout;
            
            public static int[] TextAppearance;
            
            public static int[] TextInputLayout;
            
            public static int[] Toolbar;
            
            public static int[] View;
            
            public static int[] ViewBackgroundHelper;
            
            public static int[] ViewStubCompat;
            
            private Styleable() {
            }
        }
        
        public class Xml {
            
            // aapt resource value: 0x7f0f0000
            public const int appwidgetprovider = 2131689472;
            
            // aapt resource value: 0x7f0f0001
            public const int appwidgetprovidersmall = 2131689473;
            
            // aapt resource value: 0x7f0f0002
            public const int appwidgetprovidersmalltransparent = 2131689474;
            
            // aapt resource value: 0x7f0f0003
            public const int appwidgetprovidertransparent = 2131689475;
            
            static Xml() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Xml() {
            }
        }
    }
}
#pragma warning restore 1591

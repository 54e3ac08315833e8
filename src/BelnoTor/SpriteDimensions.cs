/*
 * Holds integer constants that locate sprites on their texture sheets, grouped by name suffix with
 * ox, oy, fw and fh prefixes, and for some groups nfw and nfh as well. The desert rock, cactus and
 * spooky tree collections copy a group into the RoadObject fields of the same names. Every value
 * is a literal, even where one entry begins exactly where another ends. Resizing an entry
 * therefore means recomputing the start values of its neighbours by hand.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Media;
using System.Xml.Serialization;
using FannyGranny;

namespace BelnoTor
{
    /// <summary>
    /// Every member is a public const int, so the class holds no state and is read only through its
    /// type name.
    /// </summary>
    class SpriteDimensions
    {
        /// <summary>
        /// gemred sits below gemblue: oy_gemblue 1244 plus nfh 2 times fh 156 is 1556. The same 312
        /// step links the ox 0 column from apple at 308 through banana at 620 and donut at 932 to
        /// gemblue at 1244.
        /// </summary>
        public const int ox_gemred = 0;
        public const int oy_gemred = 1556;
        public const int fw_gemred = 160;
        public const int fh_gemred = 156;
        public const int nfw_gemred = 6;
        public const int nfh_gemred = 2;

        public const int ox_gemblue = 0;
        public const int oy_gemblue = 1244;
        public const int fw_gemblue = 160;
        public const int fh_gemblue = 156;
        public const int nfw_gemblue = 6;
        public const int nfh_gemblue = 2;

        /// <summary>
        /// ox_star 1920 is twice 960, the product of nfw_star 6 and fw_star 160. The ox 960 column
        /// also steps by 312, from carrot at 312 through cheese, goldbars and pizza to rubik at
        /// 1560.
        /// </summary>
        public const int ox_star = 1920;
        public const int oy_star = 312;
        public const int fw_star = 160;
        public const int fh_star = 156;
        public const int nfw_star = 6;
        public const int nfh_star = 2;

        public const int ox_goldbars = 960;
        public const int oy_goldbars = 936;
        public const int fw_goldbars = 160;
        public const int fh_goldbars = 156;
        public const int nfw_goldbars = 6;
        public const int nfh_goldbars = 2;

        public const int ox_rubik = 960;
        public const int oy_rubik = 1560;
        public const int fw_rubik = 160;
        public const int fh_rubik = 156;
        public const int nfw_rubik = 6;
        public const int nfh_rubik = 2;

        public const int ox_pizza = 960;
        public const int oy_pizza = 1248;
        public const int fw_pizza = 160;
        public const int fh_pizza = 156;
        public const int nfw_pizza = 6;
        public const int nfh_pizza = 2;

        public const int ox_apple = 0;
        public const int oy_apple = 308;
        public const int fw_apple = 160;
        public const int fh_apple = 156;
        public const int nfw_apple = 6;
        public const int nfh_apple = 2;

        public const int ox_donut = 0;
        public const int oy_donut = 932;
        public const int fw_donut = 160;
        public const int fh_donut = 156;
        public const int nfw_donut = 6;
        public const int nfh_donut = 2;

        public const int ox_cheese = 960;
        public const int oy_cheese = 624;
        public const int fw_cheese = 160;
        public const int fh_cheese = 156;
        public const int nfw_cheese = 6;
        public const int nfh_cheese = 2;

        public const int ox_carrot = 960;
        public const int oy_carrot = 312;
        public const int fw_carrot = 160;
        public const int fh_carrot = 156;
        public const int nfw_carrot = 6;
        public const int nfh_carrot = 2;

        public const int ox_banana = 0;
        public const int oy_banana = 620;
        public const int fw_banana = 160;
        public const int fh_banana = 156;
        public const int nfw_banana = 6;
        public const int nfh_banana = 2;

        /// <summary>
        /// ox_burger 996 equals nfw_heart 6 times fw_heart 166. ox_smiley 1956 is 996 plus 960, so
        /// burger and smiley follow the heart block along oy 0.
        /// </summary>
        public const int ox_burger = 996;
        public const int oy_burger = 0;
        public const int fw_burger = 160;
        public const int fh_burger = 156;
        public const int nfw_burger = 6;
        public const int nfh_burger = 2;

        public const int ox_smiley = 1956;
        public const int oy_smiley = 0;
        public const int fw_smiley = 160;
        public const int fh_smiley = 156;
        public const int nfw_smiley = 6;
        public const int nfh_smiley = 2;


        /// <summary>
        /// Its fw and fh differ from the other 6 by 2 groups. nfh_heart 2 times fh_heart 154 gives
        /// 308, which is oy_apple.
        /// </summary>
        public const int ox_heart = 0;
        public const int oy_heart = 0;
        public const int fw_heart = 166;
        public const int fh_heart = 154;
        public const int nfw_heart = 6;
        public const int nfh_heart = 2;

        /// <summary>
        /// Has no nfw or nfh. The frame constants below are 4 larger in each dimension: 306 by 38
        /// against 302 by 34.
        /// </summary>
        public const int ox_boostBar = 0;
        public const int oy_boostBar = 0;
        public const int fw_boostBar = 302;
        public const int fh_boostBar = 34;

        public const int ox_boostBarFrame = 0;
        public const int oy_boostBarFrame = 0;
        public const int fw_boostBarFrame = 306;
        public const int fh_boostBarFrame = 38;

        /// <summary>
        /// levelBar and levelBarFrame share the same 400 by 20 values.
        /// </summary>
        public const int ox_levelBar = 0;
        public const int oy_levelBar = 0;
        public const int fw_levelBar = 400;
        public const int fh_levelBar = 20;

        public const int ox_levelBarFrame = 0;
        public const int oy_levelBarFrame = 0;
        public const int fw_levelBarFrame = 400;
        public const int fh_levelBarFrame = 20;

        /// <summary>
        /// ox_playerNormal 2158 is ox_playerBrake 1920 plus fw 238, and oy_playerBoost 982 is
        /// oy_playerBrake 624 plus fh 358. The three 238 by 358 entries therefore adjoin one
        /// another.
        /// </summary>
        public const int ox_playerNormal = 2158;
        public const int oy_playerNormal = 624;
        public const int fw_playerNormal = 238;
        public const int fh_playerNormal = 358;

        public const int ox_playerBoost = 1920;
        public const int oy_playerBoost = 982;
        public const int fw_playerBoost = 238;
        public const int fh_playerBoost = 358;

        public const int ox_playerBrake = 1920;
        public const int oy_playerBrake = 624;
        public const int fw_playerBrake = 238;
        public const int fh_playerBrake = 358;

        /// <summary>
        /// One size serves every colour. The oy values 0, 422, 844 and 1266 step by fh_car, and
        /// ox_car_red 1641 is three times fw_car. playerLeft at 547 and playerRight at 1094 also
        /// fall on multiples of fw_car, and oy_playerShadow 1688 is four times fh_car.
        /// </summary>
        public const int fw_car = 547;
        public const int fh_car = 422;

        public const int ox_car_blue = 0;
        public const int oy_car_blue = 0;

        public const int ox_car_green = 0;
        public const int oy_car_green = 422;

        public const int ox_car_pink = 0;
        public const int oy_car_pink = 844;

        public const int ox_car_purple = 0;
        public const int oy_car_purple = 1266;

        public const int ox_car_red = 1641;
        public const int oy_car_red = 0;

        public const int ox_car_yellow = 1641;
        public const int oy_car_yellow = 422;

        public const int ox_car_orange = 1641;
        public const int oy_car_orange = 844;

        /// <summary>
        /// nfw times fw gives 2100 and nfh times fh gives 1480, the largest such products in this
        /// class.
        /// </summary>
        public const int ox_carCrashRed = 0;
        public const int oy_carCrashRed = 0;
        public const int fw_carCrashRed = 300;
        public const int fh_carCrashRed = 370;
        public const int nfw_carCrashRed = 7;
        public const int nfh_carCrashRed = 4;

        public const int ox_flagCheckpoint = 0;
        public const int oy_flagCheckpoint = 0;
        public const int fw_flagCheckpoint = 200;
        public const int fh_flagCheckpoint = 398;
        public const int nfw_flagCheckpoint = 6;
        public const int nfh_flagCheckpoint = 2;

        public const int ox_playerLeft = 547;
        public const int oy_playerLeft = 0;
        public const int fw_playerLeft = 547;
        public const int fh_playerLeft = 422;

        public const int ox_playerRight = 1094;
        public const int oy_playerRight = 0;
        public const int fw_playerRight = 547;
        public const int fh_playerRight = 422;

        public const int ox_playerShadow = 0;
        public const int oy_playerShadow = 1688;
        public const int fw_playerShadow = 547;
        public const int fh_playerShadow = 84;

        /// <summary>
        /// oy_skulls1 400 equals oy_rocks1 plus fh_rocks1, both at ox 1280. ox_rocks3 1710 is
        /// ox_skulls1 plus fw_skulls1.
        /// </summary>
        public const int ox_skulls1 = 1280;
        public const int oy_skulls1 = 400;
        public const int fw_skulls1 = 430;
        public const int fh_skulls1 = 360;

        public const int ox_rocks1 = 1280;
        public const int oy_rocks1 = 0;
        public const int fw_rocks1 = 459;
        public const int fh_rocks1 = 400;

        /// <summary>
        /// rocks2 starts at ox_rocks1 1280 plus fw_rocks1 459, and oy_rocks3 438 equals fh_rocks2.
        /// rocks2 to rocks5 are the frames the desert rock collection reads from the desert sheet.
        /// </summary>
        public const int ox_rocks2 = 1739;
        public const int oy_rocks2 = 0;
        public const int fw_rocks2 = 218;
        public const int fh_rocks2 = 438;

        public const int ox_rocks3 = 1710;
        public const int oy_rocks3 = 438;
        public const int fw_rocks3 = 150;
        public const int fh_rocks3 = 333;

        /// <summary>
        /// Along oy 720, boulders2 (372 wide) is followed by rocks4 at 372, rocks5 at 604, cactus2
        /// at 823 and cactus3 at 985. Each ox is the previous ox plus that entry's fw.
        /// </summary>
        public const int ox_rocks4 = 372;
        public const int oy_rocks4 = 720;
        public const int fw_rocks4 = 232;
        public const int fh_rocks4 = 168;

        public const int ox_rocks5 = 604;
        public const int oy_rocks5 = 720;
        public const int fw_rocks5 = 219;
        public const int fh_rocks5 = 171;

        public const int ox_cactus = 0;
        public const int oy_cactus = 0;
        public const int fw_cactus = 142;
        public const int fh_cactus = 223;

        public const int ox_cactus2 = 823;
        public const int oy_cactus2 = 720;
        public const int fw_cactus2 = 162;
        public const int fh_cactus2 = 223;

        public const int ox_cactus3 = 985;
        public const int oy_cactus3 = 720;
        public const int fw_cactus3 = 162;
        public const int fh_cactus3 = 223;

        /// <summary>
        /// cactus4 and cactus5 continue the 162 step in ox but at oy 760, which is oy_skulls1 plus
        /// fh_skulls1. cactus4 and cactus2 are the two frames the cactus collection uses.
        /// </summary>
        public const int ox_cactus4 = 1147;
        public const int oy_cactus4 = 760;
        public const int fw_cactus4 = 162;
        public const int fh_cactus4 = 222;

        public const int ox_cactus5 = 1309;
        public const int oy_cactus5 = 760;
        public const int fw_cactus5 = 162;
        public const int fh_cactus5 = 222;

        public const int ox_boulders2 = 0;
        public const int oy_boulders2 = 720;
        public const int fw_boulders2 = 372;
        public const int fh_boulders2 = 199;

        /// <summary>
        /// oy_tree 240 is oy_flower_yellow 160 plus its fh of 80. That places it below the pink,
        /// red and yellow strips stacked at ox 1280.
        /// </summary>
        public const int ox_tree = 1284;
        public const int oy_tree = 240;
        public const int fw_tree = 342;
        public const int fh_tree = 300;

        public const int ox_willow = 1630;
        public const int oy_willow = 240;
        public const int fw_willow = 336;
        public const int fh_willow = 300;

        public const int ox_flower_pink = 1280;
        public const int oy_flower_pink = 0;
        public const int fw_flower_pink = 680;
        public const int fh_flower_pink = 80;

        public const int ox_flower_red = 1280;
        public const int oy_flower_red = 80;
        public const int fw_flower_red = 680;
        public const int fh_flower_red = 80;

        /// <summary>
        /// oy_flower_blue 802 is oy_forsythia 720 plus fh_forsythia 82, and oy_flower_orange 882
        /// adds another 80. flower_white at ox 680, equal to fw_forsythia, sits beside forsythia.
        /// </summary>
        public const int ox_flower_blue = 0;
        public const int oy_flower_blue = 802;
        public const int fw_flower_blue = 680;
        public const int fh_flower_blue = 80;

        public const int ox_flower_white = 680;
        public const int oy_flower_white = 720;
        public const int fw_flower_white = 680;
        public const int fh_flower_white = 80;

        public const int ox_flower_orange = 0;
        public const int oy_flower_orange = 882;
        public const int fw_flower_orange = 680;
        public const int fh_flower_orange = 80;

        public const int ox_flower_yellow = 1280;
        public const int oy_flower_yellow = 160;
        public const int fw_flower_yellow = 680;
        public const int fh_flower_yellow = 80;

        public const int ox_forsythia = 0;
        public const int oy_forsythia = 720;
        public const int fw_forsythia = 680;
        public const int fh_forsythia = 82;

        /// <summary>
        /// ox_snowman 259 equals fw_xmas_tree, beside xmas_tree on the oy 720 row.
        /// </summary>
        public const int ox_snowman = 259;
        public const int oy_snowman = 720;
        public const int fw_snowman = 114;
        public const int fh_snowman = 230;

        /// <summary>
        /// All three signs start at 0,0 and differ only in size.
        /// </summary>
        public const int ox_sign1 = 0;
        public const int oy_sign1 = 0;
        public const int fw_sign1 = 264;
        public const int fh_sign1 = 128;

        public const int ox_sign2 = 0;
        public const int oy_sign2 = 0;
        public const int fw_sign2 = 396;
        public const int fh_sign2 = 441;

        public const int ox_sign3 = 0;
        public const int oy_sign3 = 0;
        public const int fw_sign3 = 320;
        public const int fh_sign3 = 244;

        public const int ox_cone = 690;
        public const int oy_cone = 18;
        public const int fw_cone = 22;
        public const int fh_cone = 28;

        public const int ox_background = 0;
        public const int oy_background = 0;
        public const int w_background = 1280;
        public const int h_background = 360;

        public const int ox_xmas_tree = 0;
        public const int oy_xmas_tree = 720;
        public const int fw_xmas_tree = 259;
        public const int fh_xmas_tree = 295;

        /// <summary>
        /// ox_palm 1578 is ox_lounger 1280 plus fw_lounger 298, and oy_btree 232 equals fh_lounger.
        /// Palm sits beside lounger and btree below it.
        /// </summary>
        public const int ox_palm = 1578;
        public const int oy_palm = 0;
        public const int fw_palm = 179;
        public const int fh_palm = 350;

        public const int ox_btree = 1280;
        public const int oy_btree = 232;
        public const int fw_btree = 261;
        public const int fh_btree = 300;

        public const int ox_sea = 0;
        public const int oy_sea = 720;
        public const int fw_sea = 1200;
        public const int fh_sea = 100;

        public const int ox_lounger = 1280;
        public const int oy_lounger = 0;
        public const int fw_lounger = 298;
        public const int fh_lounger = 232;

        /// <summary>
        /// ox_spooky_tree2 380 equals fw_house, after house on the oy 720 row. It is the frame the
        /// spooky tree collection reads from the spooky sheet. pumpkin at 631 and spooky_tree1 at
        /// 787 follow by adding each width.
        /// </summary>
        public const int ox_spooky_tree2 = 380;
        public const int oy_spooky_tree2 = 720;
        public const int fw_spooky_tree2 = 251;
        public const int fh_spooky_tree2 = 295;

        public const int ox_spooky_tree1 = 787;
        public const int oy_spooky_tree1 = 720;
        public const int fw_spooky_tree1 = 123;
        public const int fh_spooky_tree1 = 235;

        /// <summary>
        /// ox_fence 1552 is ox_lamp 1280 plus fw_lamp 272.
        /// </summary>
        public const int ox_fence = 1552;
        public const int oy_fence = 0;
        public const int fw_fence = 91;
        public const int fh_fence = 207;

        /// <summary>
        /// oy_gravestone 870 is oy_pumpkin 720 plus fh_pumpkin 150, at the same ox of 631.
        /// </summary>
        public const int ox_gravestone = 631;
        public const int oy_gravestone = 870;
        public const int fw_gravestone = 85;
        public const int fh_gravestone = 107;

        public const int ox_lamp = 1280;
        public const int oy_lamp = 0;
        public const int fw_lamp = 272;
        public const int fh_lamp = 489;

        public const int ox_house = 0;
        public const int oy_house = 720;
        public const int fw_house = 380;
        public const int fh_house = 298;

        public const int ox_pumpkin = 631;
        public const int oy_pumpkin = 720;
        public const int fw_pumpkin = 156;
        public const int fh_pumpkin = 150;

        // Background sprite helpers
        public const int background_height = 360;

        /// <summary>
        /// Each layer pair shares ox 0, with one layer at oy 0 and the other at oy 360. 360 equals
        /// both background_height and h_background.
        /// </summary>
        public const int ox_hills4 = 0;
        public const int oy_hills4 = 0;
        public const int ox_mountains2 = 0;
        public const int oy_mountains2 = 360;

        public const int ox_desert_hills = 0;
        public const int oy_desert_hills = 0;
        public const int ox_desert_rocks = 0;
        public const int oy_desert_rocks = 360;

        public const int ox_winter_foreground = 0;
        public const int oy_winter_foreground = 360;
        public const int ox_winter_background = 0;
        public const int oy_winter_background = 0;

        public const int ox_beach_foreground = 0;
        public const int oy_beach_foreground = 360;
        public const int ox_beach_background = 0;
        public const int oy_beach_background = 0;

        public const int ox_spooky_foreground = 0;
        public const int oy_spooky_foreground = 360;
        public const int ox_spooky_background = 0;
        public const int oy_spooky_background = 0;
    }
}

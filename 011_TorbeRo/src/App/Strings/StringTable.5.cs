namespace App.Strings
{
	internal partial class StringTable
	{
		/// <summary>
		/// Every GetStringN here follows one pattern: return the held copy of message N when its
		/// cache slot is filled, otherwise pass DecodeAt the number N, a start position and a
		/// length in the packed store. The starts form an unbroken chain, with each message
		/// beginning exactly where the one before it ends. Message 1471 covers 46798 through 46806,
		/// so 1472 starts at 46807. Changing one length without shifting every later start would
		/// make neighbouring messages overlap or leave a gap between them.
		/// </summary>
		public static string GetString1471()
		{
			// A null slot is the only sign that message 1471 is not held yet. Any non-null value
			// is returned as it stands, without reading the packed store.
			if (StringTable.Cache[1471] != null)
			{
				return StringTable.Cache[1471];
			}
			// The first argument repeats the slot number checked above. All three places that
			// spell 1471 in this method have to change together, or the cache check and the decode
			// refer to different messages.
			return StringTable.DecodeAt(1471, 46798, 9);
		}

		public static string GetString1472()
		{
			if (StringTable.Cache[1472] != null)
			{
				return StringTable.Cache[1472];
			}
			// 46807 = 46798 + 9, the start of 1471 plus its length. Every later start in this
			// range is derived the same way from the entry before it.
			return StringTable.DecodeAt(1472, 46807, 7);
		}

		public static string GetString1473()
		{
			if (StringTable.Cache[1473] != null)
			{
				return StringTable.Cache[1473];
			}
			return StringTable.DecodeAt(1473, 46814, 21);
		}

		public static string GetString1474()
		{
			if (StringTable.Cache[1474] != null)
			{
				return StringTable.Cache[1474];
			}
			return StringTable.DecodeAt(1474, 46835, 42);
		}

		public static string GetString1475()
		{
			if (StringTable.Cache[1475] != null)
			{
				return StringTable.Cache[1475];
			}
			return StringTable.DecodeAt(1475, 46877, 43);
		}

		public static string GetString1476()
		{
			if (StringTable.Cache[1476] != null)
			{
				return StringTable.Cache[1476];
			}
			// At 2 positions this is the shortest message in the range. It occupies 46920 and
			// 46921, and 46920 + 2 = 46922 is where 1477 begins.
			return StringTable.DecodeAt(1476, 46920, 2);
		}

		public static string GetString1477()
		{
			if (StringTable.Cache[1477] != null)
			{
				return StringTable.Cache[1477];
			}
			return StringTable.DecodeAt(1477, 46922, 10);
		}

		public static string GetString1478()
		{
			if (StringTable.Cache[1478] != null)
			{
				return StringTable.Cache[1478];
			}
			// 46932 + 72 = 47004, the start of 1479. Lengths vary widely across neighbours, so
			// each start has to be recomputed rather than assumed from a fixed stride.
			return StringTable.DecodeAt(1478, 46932, 72);
		}

		public static string GetString1479()
		{
			if (StringTable.Cache[1479] != null)
			{
				return StringTable.Cache[1479];
			}
			return StringTable.DecodeAt(1479, 47004, 16);
		}

		public static string GetString1480()
		{
			if (StringTable.Cache[1480] != null)
			{
				return StringTable.Cache[1480];
			}
			return StringTable.DecodeAt(1480, 47020, 17);
		}

		public static string GetString1481()
		{
			if (StringTable.Cache[1481] != null)
			{
				return StringTable.Cache[1481];
			}
			return StringTable.DecodeAt(1481, 47037, 12);
		}

		public static string GetString1482()
		{
			if (StringTable.Cache[1482] != null)
			{
				return StringTable.Cache[1482];
			}
			return StringTable.DecodeAt(1482, 47049, 6);
		}

		public static string GetString1483()
		{
			if (StringTable.Cache[1483] != null)
			{
				return StringTable.Cache[1483];
			}
			// 47055 + 57 = 47112, the start of 1484.
			return StringTable.DecodeAt(1483, 47055, 57);
		}

		public static string GetString1484()
		{
			if (StringTable.Cache[1484] != null)
			{
				return StringTable.Cache[1484];
			}
			return StringTable.DecodeAt(1484, 47112, 34);
		}

		public static string GetString1485()
		{
			if (StringTable.Cache[1485] != null)
			{
				return StringTable.Cache[1485];
			}
			return StringTable.DecodeAt(1485, 47146, 6);
		}

		public static string GetString1486()
		{
			if (StringTable.Cache[1486] != null)
			{
				return StringTable.Cache[1486];
			}
			return StringTable.DecodeAt(1486, 47152, 43);
		}

		public static string GetString1487()
		{
			if (StringTable.Cache[1487] != null)
			{
				return StringTable.Cache[1487];
			}
			return StringTable.DecodeAt(1487, 47195, 45);
		}

		public static string GetString1488()
		{
			if (StringTable.Cache[1488] != null)
			{
				return StringTable.Cache[1488];
			}
			return StringTable.DecodeAt(1488, 47240, 52);
		}

		public static string GetString1489()
		{
			if (StringTable.Cache[1489] != null)
			{
				return StringTable.Cache[1489];
			}
			return StringTable.DecodeAt(1489, 47292, 5);
		}

		public static string GetString1490()
		{
			if (StringTable.Cache[1490] != null)
			{
				return StringTable.Cache[1490];
			}
			return StringTable.DecodeAt(1490, 47297, 21);
		}

		public static string GetString1491()
		{
			if (StringTable.Cache[1491] != null)
			{
				return StringTable.Cache[1491];
			}
			return StringTable.DecodeAt(1491, 47318, 45);
		}

		public static string GetString1492()
		{
			if (StringTable.Cache[1492] != null)
			{
				return StringTable.Cache[1492];
			}
			return StringTable.DecodeAt(1492, 47363, 39);
		}

		public static string GetString1493()
		{
			if (StringTable.Cache[1493] != null)
			{
				return StringTable.Cache[1493];
			}
			return StringTable.DecodeAt(1493, 47402, 15);
		}

		public static string GetString1494()
		{
			if (StringTable.Cache[1494] != null)
			{
				return StringTable.Cache[1494];
			}
			// 47417 + 62 = 47479, the start of 1495.
			return StringTable.DecodeAt(1494, 47417, 62);
		}

		public static string GetString1495()
		{
			if (StringTable.Cache[1495] != null)
			{
				return StringTable.Cache[1495];
			}
			return StringTable.DecodeAt(1495, 47479, 20);
		}

		public static string GetString1496()
		{
			if (StringTable.Cache[1496] != null)
			{
				return StringTable.Cache[1496];
			}
			return StringTable.DecodeAt(1496, 47499, 16);
		}

		public static string GetString1497()
		{
			if (StringTable.Cache[1497] != null)
			{
				return StringTable.Cache[1497];
			}
			return StringTable.DecodeAt(1497, 47515, 34);
		}

		public static string GetString1498()
		{
			if (StringTable.Cache[1498] != null)
			{
				return StringTable.Cache[1498];
			}
			return StringTable.DecodeAt(1498, 47549, 29);
		}

		public static string GetString1499()
		{
			if (StringTable.Cache[1499] != null)
			{
				return StringTable.Cache[1499];
			}
			return StringTable.DecodeAt(1499, 47578, 8);
		}

		/// <summary>
		/// Crossing from 1499 to 1500 changes nothing in the chain. 47578 + 8 = 47586, so this
		/// message starts exactly where 1499 ends.
		/// </summary>
		public static string GetString1500()
		{
			if (StringTable.Cache[1500] != null)
			{
				return StringTable.Cache[1500];
			}
			return StringTable.DecodeAt(1500, 47586, 42);
		}

		public static string GetString1501()
		{
			if (StringTable.Cache[1501] != null)
			{
				return StringTable.Cache[1501];
			}
			// 47628 + 61 = 47689, the start of 1502.
			return StringTable.DecodeAt(1501, 47628, 61);
		}

		public static string GetString1502()
		{
			if (StringTable.Cache[1502] != null)
			{
				return StringTable.Cache[1502];
			}
			return StringTable.DecodeAt(1502, 47689, 53);
		}

		public static string GetString1503()
		{
			if (StringTable.Cache[1503] != null)
			{
				return StringTable.Cache[1503];
			}
			return StringTable.DecodeAt(1503, 47742, 26);
		}

		public static string GetString1504()
		{
			if (StringTable.Cache[1504] != null)
			{
				return StringTable.Cache[1504];
			}
			return StringTable.DecodeAt(1504, 47768, 43);
		}

		public static string GetString1505()
		{
			if (StringTable.Cache[1505] != null)
			{
				return StringTable.Cache[1505];
			}
			return StringTable.DecodeAt(1505, 47811, 15);
		}

		public static string GetString1506()
		{
			if (StringTable.Cache[1506] != null)
			{
				return StringTable.Cache[1506];
			}
			return StringTable.DecodeAt(1506, 47826, 15);
		}

		public static string GetString1507()
		{
			if (StringTable.Cache[1507] != null)
			{
				return StringTable.Cache[1507];
			}
			return StringTable.DecodeAt(1507, 47841, 22);
		}

		public static string GetString1508()
		{
			if (StringTable.Cache[1508] != null)
			{
				return StringTable.Cache[1508];
			}
			// This opens three long messages in a row. 47863 + 80 = 47943, where 1509 starts.
			return StringTable.DecodeAt(1508, 47863, 80);
		}

		public static string GetString1509()
		{
			if (StringTable.Cache[1509] != null)
			{
				return StringTable.Cache[1509];
			}
			// 47943 + 76 = 48019 is the start of 1510.
			return StringTable.DecodeAt(1509, 47943, 76);
		}

		public static string GetString1510()
		{
			if (StringTable.Cache[1510] != null)
			{
				return StringTable.Cache[1510];
			}
			// This has the same length as 1509 but a different start, 48019, so it is a separate
			// span of the store. 48019 + 76 = 48095 is where 1511 begins.
			return StringTable.DecodeAt(1510, 48019, 76);
		}

		public static string GetString1511()
		{
			if (StringTable.Cache[1511] != null)
			{
				return StringTable.Cache[1511];
			}
			return StringTable.DecodeAt(1511, 48095, 15);
		}

		public static string GetString1512()
		{
			if (StringTable.Cache[1512] != null)
			{
				return StringTable.Cache[1512];
			}
			return StringTable.DecodeAt(1512, 48110, 19);
		}

		public static string GetString1513()
		{
			if (StringTable.Cache[1513] != null)
			{
				return StringTable.Cache[1513];
			}
			return StringTable.DecodeAt(1513, 48129, 12);
		}

		public static string GetString1514()
		{
			if (StringTable.Cache[1514] != null)
			{
				return StringTable.Cache[1514];
			}
			return StringTable.DecodeAt(1514, 48141, 16);
		}

		public static string GetString1515()
		{
			if (StringTable.Cache[1515] != null)
			{
				return StringTable.Cache[1515];
			}
			return StringTable.DecodeAt(1515, 48157, 26);
		}

		public static string GetString1516()
		{
			if (StringTable.Cache[1516] != null)
			{
				return StringTable.Cache[1516];
			}
			return StringTable.DecodeAt(1516, 48183, 15);
		}

		public static string GetString1517()
		{
			if (StringTable.Cache[1517] != null)
			{
				return StringTable.Cache[1517];
			}
			return StringTable.DecodeAt(1517, 48198, 19);
		}

		public static string GetString1518()
		{
			if (StringTable.Cache[1518] != null)
			{
				return StringTable.Cache[1518];
			}
			return StringTable.DecodeAt(1518, 48217, 16);
		}

		public static string GetString1519()
		{
			if (StringTable.Cache[1519] != null)
			{
				return StringTable.Cache[1519];
			}
			return StringTable.DecodeAt(1519, 48233, 32);
		}

		public static string GetString1520()
		{
			if (StringTable.Cache[1520] != null)
			{
				return StringTable.Cache[1520];
			}
			return StringTable.DecodeAt(1520, 48265, 8);
		}

		public static string GetString1521()
		{
			if (StringTable.Cache[1521] != null)
			{
				return StringTable.Cache[1521];
			}
			return StringTable.DecodeAt(1521, 48273, 33);
		}

		public static string GetString1522()
		{
			if (StringTable.Cache[1522] != null)
			{
				return StringTable.Cache[1522];
			}
			return StringTable.DecodeAt(1522, 48306, 15);
		}

		public static string GetString1523()
		{
			if (StringTable.Cache[1523] != null)
			{
				return StringTable.Cache[1523];
			}
			return StringTable.DecodeAt(1523, 48321, 6);
		}

		public static string GetString1524()
		{
			if (StringTable.Cache[1524] != null)
			{
				return StringTable.Cache[1524];
			}
			return StringTable.DecodeAt(1524, 48327, 20);
		}

		public static string GetString1525()
		{
			if (StringTable.Cache[1525] != null)
			{
				return StringTable.Cache[1525];
			}
			// At 106 positions this is the longest message in the range. It runs from 48347
			// through 48452, so 1526 starts at 48453.
			return StringTable.DecodeAt(1525, 48347, 106);
		}

		public static string GetString1526()
		{
			if (StringTable.Cache[1526] != null)
			{
				return StringTable.Cache[1526];
			}
			return StringTable.DecodeAt(1526, 48453, 10);
		}

		public static string GetString1527()
		{
			if (StringTable.Cache[1527] != null)
			{
				return StringTable.Cache[1527];
			}
			// 48463 + 69 = 48532, the start of 1528.
			return StringTable.DecodeAt(1527, 48463, 69);
		}

		public static string GetString1528()
		{
			if (StringTable.Cache[1528] != null)
			{
				return StringTable.Cache[1528];
			}
			return StringTable.DecodeAt(1528, 48532, 6);
		}

		public static string GetString1529()
		{
			if (StringTable.Cache[1529] != null)
			{
				return StringTable.Cache[1529];
			}
			return StringTable.DecodeAt(1529, 48538, 10);
		}

		public static string GetString1530()
		{
			if (StringTable.Cache[1530] != null)
			{
				return StringTable.Cache[1530];
			}
			return StringTable.DecodeAt(1530, 48548, 9);
		}

		public static string GetString1531()
		{
			if (StringTable.Cache[1531] != null)
			{
				return StringTable.Cache[1531];
			}
			return StringTable.DecodeAt(1531, 48557, 17);
		}

		public static string GetString1532()
		{
			if (StringTable.Cache[1532] != null)
			{
				return StringTable.Cache[1532];
			}
			return StringTable.DecodeAt(1532, 48574, 24);
		}

		public static string GetString1533()
		{
			if (StringTable.Cache[1533] != null)
			{
				return StringTable.Cache[1533];
			}
			return StringTable.DecodeAt(1533, 48598, 16);
		}

		public static string GetString1534()
		{
			if (StringTable.Cache[1534] != null)
			{
				return StringTable.Cache[1534];
			}
			return StringTable.DecodeAt(1534, 48614, 10);
		}

		public static string GetString1535()
		{
			if (StringTable.Cache[1535] != null)
			{
				return StringTable.Cache[1535];
			}
			return StringTable.DecodeAt(1535, 48624, 18);
		}

		public static string GetString1536()
		{
			if (StringTable.Cache[1536] != null)
			{
				return StringTable.Cache[1536];
			}
			return StringTable.DecodeAt(1536, 48642, 21);
		}

		public static string GetString1537()
		{
			if (StringTable.Cache[1537] != null)
			{
				return StringTable.Cache[1537];
			}
			return StringTable.DecodeAt(1537, 48663, 19);
		}

		public static string GetString1538()
		{
			if (StringTable.Cache[1538] != null)
			{
				return StringTable.Cache[1538];
			}
			return StringTable.DecodeAt(1538, 48682, 16);
		}

		public static string GetString1539()
		{
			if (StringTable.Cache[1539] != null)
			{
				return StringTable.Cache[1539];
			}
			return StringTable.DecodeAt(1539, 48698, 9);
		}

		public static string GetString1540()
		{
			if (StringTable.Cache[1540] != null)
			{
				return StringTable.Cache[1540];
			}
			return StringTable.DecodeAt(1540, 48707, 19);
		}

		public static string GetString1541()
		{
			if (StringTable.Cache[1541] != null)
			{
				return StringTable.Cache[1541];
			}
			return StringTable.DecodeAt(1541, 48726, 23);
		}

		public static string GetString1542()
		{
			if (StringTable.Cache[1542] != null)
			{
				return StringTable.Cache[1542];
			}
			return StringTable.DecodeAt(1542, 48749, 28);
		}

		public static string GetString1543()
		{
			if (StringTable.Cache[1543] != null)
			{
				return StringTable.Cache[1543];
			}
			return StringTable.DecodeAt(1543, 48777, 16);
		}

		public static string GetString1544()
		{
			if (StringTable.Cache[1544] != null)
			{
				return StringTable.Cache[1544];
			}
			return StringTable.DecodeAt(1544, 48793, 13);
		}

		public static string GetString1545()
		{
			if (StringTable.Cache[1545] != null)
			{
				return StringTable.Cache[1545];
			}
			return StringTable.DecodeAt(1545, 48806, 20);
		}

		public static string GetString1546()
		{
			if (StringTable.Cache[1546] != null)
			{
				return StringTable.Cache[1546];
			}
			return StringTable.DecodeAt(1546, 48826, 47);
		}

		public static string GetString1547()
		{
			if (StringTable.Cache[1547] != null)
			{
				return StringTable.Cache[1547];
			}
			return StringTable.DecodeAt(1547, 48873, 41);
		}

		public static string GetString1548()
		{
			if (StringTable.Cache[1548] != null)
			{
				return StringTable.Cache[1548];
			}
			return StringTable.DecodeAt(1548, 48914, 45);
		}

		public static string GetString1549()
		{
			if (StringTable.Cache[1549] != null)
			{
				return StringTable.Cache[1549];
			}
			return StringTable.DecodeAt(1549, 48959, 59);
		}

		public static string GetString1550()
		{
			if (StringTable.Cache[1550] != null)
			{
				return StringTable.Cache[1550];
			}
			return StringTable.DecodeAt(1550, 49018, 53);
		}

		public static string GetString1551()
		{
			if (StringTable.Cache[1551] != null)
			{
				return StringTable.Cache[1551];
			}
			return StringTable.DecodeAt(1551, 49071, 57);
		}

		public static string GetString1552()
		{
			if (StringTable.Cache[1552] != null)
			{
				return StringTable.Cache[1552];
			}
			return StringTable.DecodeAt(1552, 49128, 26);
		}

		public static string GetString1553()
		{
			if (StringTable.Cache[1553] != null)
			{
				return StringTable.Cache[1553];
			}
			return StringTable.DecodeAt(1553, 49154, 31);
		}

		public static string GetString1554()
		{
			if (StringTable.Cache[1554] != null)
			{
				return StringTable.Cache[1554];
			}
			return StringTable.DecodeAt(1554, 49185, 35);
		}

		public static string GetString1555()
		{
			if (StringTable.Cache[1555] != null)
			{
				return StringTable.Cache[1555];
			}
			return StringTable.DecodeAt(1555, 49220, 37);
		}

		public static string GetString1556()
		{
			if (StringTable.Cache[1556] != null)
			{
				return StringTable.Cache[1556];
			}
			return StringTable.DecodeAt(1556, 49257, 19);
		}

		public static string GetString1557()
		{
			if (StringTable.Cache[1557] != null)
			{
				return StringTable.Cache[1557];
			}
			return StringTable.DecodeAt(1557, 49276, 6);
		}

		public static string GetString1558()
		{
			if (StringTable.Cache[1558] != null)
			{
				return StringTable.Cache[1558];
			}
			return StringTable.DecodeAt(1558, 49282, 11);
		}

		public static string GetString1559()
		{
			if (StringTable.Cache[1559] != null)
			{
				return StringTable.Cache[1559];
			}
			return StringTable.DecodeAt(1559, 49293, 16);
		}

		public static string GetString1560()
		{
			if (StringTable.Cache[1560] != null)
			{
				return StringTable.Cache[1560];
			}
			return StringTable.DecodeAt(1560, 49309, 15);
		}

		public static string GetString1561()
		{
			if (StringTable.Cache[1561] != null)
			{
				return StringTable.Cache[1561];
			}
			return StringTable.DecodeAt(1561, 49324, 14);
		}

		public static string GetString1562()
		{
			if (StringTable.Cache[1562] != null)
			{
				return StringTable.Cache[1562];
			}
			return StringTable.DecodeAt(1562, 49338, 17);
		}

		public static string GetString1563()
		{
			if (StringTable.Cache[1563] != null)
			{
				return StringTable.Cache[1563];
			}
			return StringTable.DecodeAt(1563, 49355, 46);
		}

		public static string GetString1564()
		{
			if (StringTable.Cache[1564] != null)
			{
				return StringTable.Cache[1564];
			}
			return StringTable.DecodeAt(1564, 49401, 55);
		}

		public static string GetString1565()
		{
			if (StringTable.Cache[1565] != null)
			{
				return StringTable.Cache[1565];
			}
			return StringTable.DecodeAt(1565, 49456, 17);
		}

		public static string GetString1566()
		{
			if (StringTable.Cache[1566] != null)
			{
				return StringTable.Cache[1566];
			}
			return StringTable.DecodeAt(1566, 49473, 10);
		}

		public static string GetString1567()
		{
			if (StringTable.Cache[1567] != null)
			{
				return StringTable.Cache[1567];
			}
			return StringTable.DecodeAt(1567, 49483, 8);
		}

		public static string GetString1568()
		{
			if (StringTable.Cache[1568] != null)
			{
				return StringTable.Cache[1568];
			}
			return StringTable.DecodeAt(1568, 49491, 40);
		}

		public static string GetString1569()
		{
			if (StringTable.Cache[1569] != null)
			{
				return StringTable.Cache[1569];
			}
			return StringTable.DecodeAt(1569, 49531, 31);
		}

		public static string GetString1570()
		{
			if (StringTable.Cache[1570] != null)
			{
				return StringTable.Cache[1570];
			}
			// 49562 + 64 = 49626, the start of 1571.
			return StringTable.DecodeAt(1570, 49562, 64);
		}

		public static string GetString1571()
		{
			if (StringTable.Cache[1571] != null)
			{
				return StringTable.Cache[1571];
			}
			return StringTable.DecodeAt(1571, 49626, 20);
		}

		public static string GetString1572()
		{
			if (StringTable.Cache[1572] != null)
			{
				return StringTable.Cache[1572];
			}
			return StringTable.DecodeAt(1572, 49646, 28);
		}

		public static string GetString1573()
		{
			if (StringTable.Cache[1573] != null)
			{
				return StringTable.Cache[1573];
			}
			return StringTable.DecodeAt(1573, 49674, 33);
		}

		public static string GetString1574()
		{
			if (StringTable.Cache[1574] != null)
			{
				return StringTable.Cache[1574];
			}
			return StringTable.DecodeAt(1574, 49707, 6);
		}

		public static string GetString1575()
		{
			if (StringTable.Cache[1575] != null)
			{
				return StringTable.Cache[1575];
			}
			return StringTable.DecodeAt(1575, 49713, 25);
		}

		public static string GetString1576()
		{
			if (StringTable.Cache[1576] != null)
			{
				return StringTable.Cache[1576];
			}
			return StringTable.DecodeAt(1576, 49738, 10);
		}

		public static string GetString1577()
		{
			if (StringTable.Cache[1577] != null)
			{
				return StringTable.Cache[1577];
			}
			return StringTable.DecodeAt(1577, 49748, 34);
		}

		/// <summary>
		/// This has the same length as 1577, 34, but begins where 1577 ends. 49748 + 34 = 49782,
		/// and this one ends before 49816, where 1579 starts.
		/// </summary>
		public static string GetString1578()
		{
			if (StringTable.Cache[1578] != null)
			{
				return StringTable.Cache[1578];
			}
			return StringTable.DecodeAt(1578, 49782, 34);
		}

		public static string GetString1579()
		{
			if (StringTable.Cache[1579] != null)
			{
				return StringTable.Cache[1579];
			}
			return StringTable.DecodeAt(1579, 49816, 35);
		}

		public static string GetString1580()
		{
			if (StringTable.Cache[1580] != null)
			{
				return StringTable.Cache[1580];
			}
			return StringTable.DecodeAt(1580, 49851, 23);
		}

		public static string GetString1581()
		{
			if (StringTable.Cache[1581] != null)
			{
				return StringTable.Cache[1581];
			}
			return StringTable.DecodeAt(1581, 49874, 20);
		}

		public static string GetString1582()
		{
			if (StringTable.Cache[1582] != null)
			{
				return StringTable.Cache[1582];
			}
			return StringTable.DecodeAt(1582, 49894, 25);
		}

		public static string GetString1583()
		{
			if (StringTable.Cache[1583] != null)
			{
				return StringTable.Cache[1583];
			}
			return StringTable.DecodeAt(1583, 49919, 22);
		}

		public static string GetString1584()
		{
			if (StringTable.Cache[1584] != null)
			{
				return StringTable.Cache[1584];
			}
			return StringTable.DecodeAt(1584, 49941, 25);
		}

		public static string GetString1585()
		{
			if (StringTable.Cache[1585] != null)
			{
				return StringTable.Cache[1585];
			}
			return StringTable.DecodeAt(1585, 49966, 22);
		}

		public static string GetString1586()
		{
			if (StringTable.Cache[1586] != null)
			{
				return StringTable.Cache[1586];
			}
			return StringTable.DecodeAt(1586, 49988, 10);
		}

		public static string GetString1587()
		{
			if (StringTable.Cache[1587] != null)
			{
				return StringTable.Cache[1587];
			}
			// At 4 positions this is among the shortest. 49998 + 4 = 50002 is the start handed to
			// 1588.
			return StringTable.DecodeAt(1587, 49998, 4);
		}

		public static string GetString1588()
		{
			if (StringTable.Cache[1588] != null)
			{
				return StringTable.Cache[1588];
			}
			return StringTable.DecodeAt(1588, 50002, 9);
		}

		public static string GetString1589()
		{
			if (StringTable.Cache[1589] != null)
			{
				return StringTable.Cache[1589];
			}
			return StringTable.DecodeAt(1589, 50011, 15);
		}

		public static string GetString1590()
		{
			if (StringTable.Cache[1590] != null)
			{
				return StringTable.Cache[1590];
			}
			return StringTable.DecodeAt(1590, 50026, 13);
		}

		public static string GetString1591()
		{
			if (StringTable.Cache[1591] != null)
			{
				return StringTable.Cache[1591];
			}
			return StringTable.DecodeAt(1591, 50039, 19);
		}

		public static string GetString1592()
		{
			if (StringTable.Cache[1592] != null)
			{
				return StringTable.Cache[1592];
			}
			return StringTable.DecodeAt(1592, 50058, 7);
		}

		public static string GetString1593()
		{
			if (StringTable.Cache[1593] != null)
			{
				return StringTable.Cache[1593];
			}
			return StringTable.DecodeAt(1593, 50065, 9);
		}

		public static string GetString1594()
		{
			if (StringTable.Cache[1594] != null)
			{
				return StringTable.Cache[1594];
			}
			return StringTable.DecodeAt(1594, 50074, 12);
		}

		public static string GetString1595()
		{
			if (StringTable.Cache[1595] != null)
			{
				return StringTable.Cache[1595];
			}
			return StringTable.DecodeAt(1595, 50086, 14);
		}

		public static string GetString1596()
		{
			if (StringTable.Cache[1596] != null)
			{
				return StringTable.Cache[1596];
			}
			return StringTable.DecodeAt(1596, 50100, 18);
		}

		public static string GetString1597()
		{
			if (StringTable.Cache[1597] != null)
			{
				return StringTable.Cache[1597];
			}
			return StringTable.DecodeAt(1597, 50118, 8);
		}

		public static string GetString1598()
		{
			if (StringTable.Cache[1598] != null)
			{
				return StringTable.Cache[1598];
			}
			return StringTable.DecodeAt(1598, 50126, 18);
		}

		public static string GetString1599()
		{
			if (StringTable.Cache[1599] != null)
			{
				return StringTable.Cache[1599];
			}
			return StringTable.DecodeAt(1599, 50144, 7);
		}

		/// <summary>
		/// Crossing from 1599 to 1600 follows the same rule. 50144 + 7 = 50151, which is where 1600
		/// starts.
		/// </summary>
		public static string GetString1600()
		{
			if (StringTable.Cache[1600] != null)
			{
				return StringTable.Cache[1600];
			}
			return StringTable.DecodeAt(1600, 50151, 18);
		}

		public static string GetString1601()
		{
			if (StringTable.Cache[1601] != null)
			{
				return StringTable.Cache[1601];
			}
			return StringTable.DecodeAt(1601, 50169, 11);
		}

		public static string GetString1602()
		{
			if (StringTable.Cache[1602] != null)
			{
				return StringTable.Cache[1602];
			}
			return StringTable.DecodeAt(1602, 50180, 17);
		}

		public static string GetString1603()
		{
			if (StringTable.Cache[1603] != null)
			{
				return StringTable.Cache[1603];
			}
			return StringTable.DecodeAt(1603, 50197, 18);
		}

		public static string GetString1604()
		{
			if (StringTable.Cache[1604] != null)
			{
				return StringTable.Cache[1604];
			}
			return StringTable.DecodeAt(1604, 50215, 17);
		}

		public static string GetString1605()
		{
			if (StringTable.Cache[1605] != null)
			{
				return StringTable.Cache[1605];
			}
			return StringTable.DecodeAt(1605, 50232, 25);
		}

		public static string GetString1606()
		{
			if (StringTable.Cache[1606] != null)
			{
				return StringTable.Cache[1606];
			}
			return StringTable.DecodeAt(1606, 50257, 11);
		}

		public static string GetString1607()
		{
			if (StringTable.Cache[1607] != null)
			{
				return StringTable.Cache[1607];
			}
			return StringTable.DecodeAt(1607, 50268, 30);
		}

		public static string GetString1608()
		{
			if (StringTable.Cache[1608] != null)
			{
				return StringTable.Cache[1608];
			}
			return StringTable.DecodeAt(1608, 50298, 32);
		}

		public static string GetString1609()
		{
			if (StringTable.Cache[1609] != null)
			{
				return StringTable.Cache[1609];
			}
			return StringTable.DecodeAt(1609, 50330, 21);
		}

		public static string GetString1610()
		{
			if (StringTable.Cache[1610] != null)
			{
				return StringTable.Cache[1610];
			}
			return StringTable.DecodeAt(1610, 50351, 19);
		}

		public static string GetString1611()
		{
			if (StringTable.Cache[1611] != null)
			{
				return StringTable.Cache[1611];
			}
			return StringTable.DecodeAt(1611, 50370, 14);
		}

		public static string GetString1612()
		{
			if (StringTable.Cache[1612] != null)
			{
				return StringTable.Cache[1612];
			}
			// At 100 positions this is the second longest. It runs from 50384 through 50483, and
			// 1613 picks up at 50484.
			return StringTable.DecodeAt(1612, 50384, 100);
		}

		public static string GetString1613()
		{
			if (StringTable.Cache[1613] != null)
			{
				return StringTable.Cache[1613];
			}
			return StringTable.DecodeAt(1613, 50484, 47);
		}

		public static string GetString1614()
		{
			if (StringTable.Cache[1614] != null)
			{
				return StringTable.Cache[1614];
			}
			return StringTable.DecodeAt(1614, 50531, 57);
		}

		public static string GetString1615()
		{
			if (StringTable.Cache[1615] != null)
			{
				return StringTable.Cache[1615];
			}
			return StringTable.DecodeAt(1615, 50588, 46);
		}

		public static string GetString1616()
		{
			if (StringTable.Cache[1616] != null)
			{
				return StringTable.Cache[1616];
			}
			// Like 1570, this entry is 64 positions long. It runs from 50634 through 50697, and
			// 1617 begins at 50698.
			return StringTable.DecodeAt(1616, 50634, 64);
		}

		public static string GetString1617()
		{
			if (StringTable.Cache[1617] != null)
			{
				return StringTable.Cache[1617];
			}
			return StringTable.DecodeAt(1617, 50698, 7);
		}

		public static string GetString1618()
		{
			if (StringTable.Cache[1618] != null)
			{
				return StringTable.Cache[1618];
			}
			return StringTable.DecodeAt(1618, 50705, 5);
		}

		public static string GetString1619()
		{
			if (StringTable.Cache[1619] != null)
			{
				return StringTable.Cache[1619];
			}
			return StringTable.DecodeAt(1619, 50710, 8);
		}

		public static string GetString1620()
		{
			if (StringTable.Cache[1620] != null)
			{
				return StringTable.Cache[1620];
			}
			return StringTable.DecodeAt(1620, 50718, 9);
		}

		public static string GetString1621()
		{
			if (StringTable.Cache[1621] != null)
			{
				return StringTable.Cache[1621];
			}
			// This is the last message of this range. 50727 + 12 = 50739 is the first position
			// past it, so messages 1471 to 1621 together span 46798 through 50738, which is 3941
			// positions across 151 messages. Any message placed after 1621 has to start at 50739
			// to keep the chain unbroken.
			return StringTable.DecodeAt(1621, 50727, 12);
		}
	}
}

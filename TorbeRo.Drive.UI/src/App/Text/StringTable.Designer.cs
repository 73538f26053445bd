namespace App.Text {
    [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
    internal class StringTable {
        internal static byte[] EncodedBytes = new byte[] { 233, 199, 199, 220, 202, 237, 201, 223, 208, 
                218, 128, 229, 212, 206, 210, 192, 154, 216, 215, 212, 
                211, 222, 210, 217, 193, 147, 216, 212, 218, 199, 142, 
                154, 227, 229, 251, 253, 239, 227, 224, 233, 235, 240, 
                235, 229, 244, 238, 242, 224, 232, 210, 246, 234, 234, 
                254, 240, 241, 178, 247, 249, 226, 253, 183, 240, 231, 
                131, 157, 141, 155, 193, 134, 136, 194, 144, 134, 141, 
                142, 144, 130, 128, 140, 137, 144, 156, 139, 151, 137, 
                153, 143, 160, 150, 157, 158, 128, 146, 
                212, 145, 163, 184, 163, 233, 170, 189, 165, 187, 167, 
                177, 239, 179, 162, 232, 183, 177, 181, 171, 171, 188, 
                172, 169, 181, 190, 183, 128, 164, 190, 166, 247, 167, 
                176, 88, 93, 65, 74, 75, 0, 95, 89, 67, 81, 84, 82, 
                67, 85, 82, 76, 89, 94, 107, 77, 95, 77, 72, 29, 65, 
                86, 66, 71, 95, 84, 81, 26, 120, 110, 123, 125, 111, 
                125, 120, 126, 103, 113, 118, 104, 101, 98, 86, 96, 105, 
                111, 121, 107, 106, 63, 111, 120, 96, 101, 121, 114, 
                115, 56, 102, 112, 6, 14, 9, 26, 11, 3, 5, 14, 7, 13, 
                19, 4, 52, 2, 8, 0, 27, 8, 29, 89, 18, 22, 31, 24, 28, 
                0, 21, 94, 4, 27, 49, 25, 47, 61, 41, 61, 43, 43, 108, 
                24, 44, 42, 46, 50, 50, 38, 40, 41, 122, 63, 42, 48, 
                40, 58, 46, 24, 62, 54, 38, 48, 34, 50, 48, 117, 195, 
                197, 219, 221, 207, 195, 192, 141, 198, 209, 201, 215, 
                195, 213, 225, 201, 223, 205, 217, 205, 219, 219, 156, 
                206, 198, 220, 192, 145, 197, 210, 198, 195, 227, 232, 
                237, 204, 226, 234, 250, 236, 246, 230, 228, 161, 245, 
                243, 229, 247, 238, 187, 235, 252, 236, 233, 245, 254, 
                247, 214, 252, 244, 224, 246, 224, 240, 142, 203, 154, 
                140, 157, 155, 141, 159, 150, 195, 147, 132, 148, 145, 
                141, 134, 159, 171, 138, 150, 154, 138, 159, 137, 210, 
                154, 131, 209, 152, 152, 128, 213, 166, 162, 171, 172, 
                160, 188, 169, 169, 149, 172, 181, 173, 162, 231, 189, 
                170, 175, 251, 180, 176, 181, 186, 252, 169, 189, 243, 
                162, 180, 186, 178, 181, 166, 79, 11, 92, 65, 75, 15, 
                64, 68, 65, 70, 78, 82, 67, 7, 80, 74, 26, 78, 75, 92, 
                30, 86, 72, 29, 93, 93, 16, 80, 88, 88, 64, 93, 111, 
                121, 40, 106, 97, 98, 124, 120, 118, 102, 114, 62, 67, 
                117, 118, 106, 104, 59, 119, 119, 62, 109, 121, 113, 
                119, 114, 99, 116, 54, 123, 125, 118, 15, 5, 27, 12, 
                64, 79, 41, 31, 16, 12, 18, 65, 5, 8, 0, 0, 64, 91, 3, 
                73, 3, 28, 17, 25, 82, 1, 21, 29, 19, 22, 7, 16, 106, 
                39, 33, 42, 43, 33, 63, 40, 17, 38, 52, 13, 41, 32, 2, 
                44, 54, 62, 30, 54, 61, 42, 47, 28, 34, 35, 60, 40, 118, 
                59, 59, 50, 205, 194, 198, 206, 142, 220, 201, 217, 214, 
                202, 206, 198, 213, 233, 197, 200, 223, 215, 218, 213, 
                250, 218, 207, 222, 192, 218, 192, 197, 223, 216, 218, 
                217, 227, 229, 237, 249, 239, 225, 233, 225, 246, 236, 
                240, 209, 231, 233, 225, 233, 248, 239, 246, 219, 236, 
                240, 235, 238, 247, 255, 254, 250, 192, 254, 241, 226, 
                134, 137, 132, 185, 143, 155, 132, 153, 154, 151, 176, 
                128, 146, 143, 135, 136, 152, 183, 157, 143, 155, 147, 
                143, 145, 144, 159, 188, 158, 145, 144, 157, 155, 173, 
                135, 173, 191, 171, 163, 170, 162, 174, 167, 165, 179, 
                132, 181, 171, 178, 169, 190, 170, 157, 183, 190, 176, 
                178, 181, 151, 185, 176, 177, 185, 187, 166, 94, 66, 
                75, 102, 94, 91, 69, 66, 76, 80, 4, 85, 78, 78, 87, 71, 
                78, 85, 123, 88, 80, 92, 89, 81, 80, 71, 94, 126, 125, 
                85, 91, 65, 126, 100, 101, 69, 103, 97, 105, 79, 119, 
                119, 116, 110, 104, 116, 84, 100, 116, 126, 116, 105, 
                108, 112, 108, 120, 96, 103, 105, 86, 100, 126, 112, 
                86, 5, 30, 6, 29, 11, 29, 31, 15, 22, 13, 57, 4, 21, 5, 
                16, 11, 52, 20, 20, 27, 18, 50, 25, 14, 1, 18, 23, 20, 
                21, 21, 12, 49, 37, 37, 60, 8, 61, 36, 13, 42, 35, 42, 
                46, 45, 36, 43, 10, 32, 45, 29, 61, 56, 42, 42, 46, 56, 
                33, 63, 50, 61, 1, 63, 53, 33, 228, 206, 223, 231, 203, 
                216, 250, 200, 208, 208, 201, 206, 200, 211, 203, 202, 
                214, 232, 204, 203, 215, 207, 200, 223, 198, 221, 224, 
                216, 216, 219, 221, 198, 254, 221, 225, 236, 249, 236, 
                224, 224, 214, 226, 243, 234, 229, 235, 233, 214, 245, 
                238, 234, 250, 251, 252, 240, 240, 214, 246, 227, 229, 
                255, 249, 245, 225, 131, 132, 134, 138, 130, 130, 169, 
                159, 144, 140, 146, 130, 138, 138, 183, 140, 128, 158, 
                155, 149, 147, 175, 153, 143, 145, 150, 158, 133, 185, 
                135, 145, 135, 171, 191, 161, 166, 160, 188, 136, 164, 
                163, 175, 175, 166, 174, 179, 176, 181, 169, 225, 247, 
                246, 191, 170, 168, 181, 252, 178, 160, 184, 248, 165, 
                181, 182, 65, 88, 88, 72, 77, 74, 79, 65, 77, 86, 68, 
                15, 69, 72, 73, 10, 76, 10, 22, 9, 86, 75, 72, 77, 65, 
                9, 31, 30, 90, 88, 90, 27, 107, 126, 124, 97, 32, 110, 
                124, 100, 44, 113, 97, 98, 109, 116, 116, 100, 121, 126, 
                123, 117, 113, 106, 120, 51, 113, 124, 125, 62, 96, 38, 
                58, 37, 9, 6, 10, 61, 11, 1, 13, 3, 22, 55, 25, 17, 3, 
                19, 28, 17, 46, 30, 22, 24, 16, 11, 31, 21, 25, 56, 21, 
                8, 5, 3, 27, 27, 47, 10, 61, 61, 38, 32, 62, 36, 56, 34, 
                52, 40, 41, 41, 38, 49, 52, 15, 61, 42, 42, 51, 50, 54, 
                2, 33, 63, 41, 47, 4, 49, 33, 222, 194, 198, 206, 221, 
                195, 194, 198, 246, 198, 211, 213, 229, 194, 214, 209, 
                211, 221, 209, 218, 223, 203, 217, 222, 218, 216, 229, 
                194, 211, 228, 231, 249, 230, 233, 228, 200, 237, 236, 
                227, 248, 236, 247, 204, 238, 229, 230, 240, 236, 245, 
                245, 251, 244, 252, 222, 255, 254, 253, 230, 254, 229, 
                218, 248, 247, 244, 158, 130, 135, 135, 188, 142, 143, 
                134, 145, 147, 129, 130, 131, 168, 148, 145, 147, 148, 
                150, 138, 156, 139, 146, 190, 158, 156, 131, 148, 148, 
                131, 154, 177, 175, 191, 169, 160, 162, 188, 165, 160, 
                163, 164, 165, 141, 175, 180, 176, 235, 147, 182, 185, 
                190, 187, 140, 168, 175, 183, 178, 189, 182, 185, 249, 
                164, 187, 77, 91, 90, 70, 73, 93, 73, 94, 81, 13, 73, 
                66, 73, 68, 75, 72, 74, 87, 93, 77, 91, 91, 18, 84, 81, 
                92, 85, 67, 68, 88, 70, 27, 122, 101, 111, 107, 122, 97, 
                77, 111, 109, 113, 116, 117, 126, 115, 64, 96, 110, 122, 
                113, 117, 109, 111, 117, 126, 102, 102, 98, 116, 84, 
                120, 108, 101, 24, 4, 15, 27, 11, 28, 31, 47, 3, 17, 37, 
                19, 20, 8, 22, 35, 21, 9, 21, 12, 23, 12, 25, 9, 6, 26, 
                30, 22, 5, 89, 12, 24, 38, 8, 36, 38, 59, 43, 14, 40, 
                48, 49, 57, 5, 52, 46, 50, 32, 14, 41, 57, 32, 112, 51, 
                51, 58, 17, 63, 63, 36, 50, 21, 49, 39, 216, 210, 228, 
                200, 204, 236, 192, 194, 215, 199, 226, 196, 212, 213, 
                221, 133, 254, 201, 209, 207, 219, 243, 211, 218, 193, 
                240, 220, 222, 195, 211, 246, 208, 248, 249, 241, 205, 
                252, 230, 250, 232, 209, 230, 242, 247, 239, 228, 225, 
                171, 246, 244, 255, 234, 235, 239, 236, 242, 224, 231, 
                208, 242, 250, 248, 225, 241, 136, 142, 154, 155, 151, 
                131, 141, 143, 204, 128, 143, 140, 167, 132, 144, 140, 
                140, 154, 140, 144, 145, 145, 220, 158, 157, 151, 149, 
                209, 132, 146, 151, 156, 175, 189, 173, 173, 244, 239, 
                183, 253, 191, 144, 180, 174, 182, 148, 161, 183, 172, 
                178, 187, 188, 141, 171, 189, 175, 166, 128, 181, 163, 
                160, 190, 183, 176, 111, 89, 90, 70, 92, 15, 67, 67, 2, 
                68, 69, 85, 82, 78, 74, 66, 26, 72, 93, 75, 72, 86, 95, 
                88, 18, 80, 95, 95, 66, 69, 91, 89, 102, 110, 122, 123, 
                123, 97, 109, 126, 71, 111, 101, 119, 103, 115, 97, 97, 
                58, 122, 104, 105, 114, 118, 127, 124, 102, 122, 127, 
                127, 54, 117, 113, 115, 5, 25, 13, 73, 29, 27, 13, 31, 
                22, 67, 64, 36, 10, 2, 18, 4, 14, 30, 28, 89, 31, 15, 
                12, 17, 27, 16, 17, 5, 31, 24, 26, 85, 41, 42, 38, 42, 
                43, 35, 32, 40, 38, 99, 5, 45, 35, 49, 37, 49, 63, 63, 
                120, 56, 46, 47, 48, 52, 49, 50, 36, 56, 57, 57, 116, 
                48, 216, 217, 199, 219, 142, 234, 192, 200, 212, 194, 
                212, 196, 194, 135, 193, 215, 200, 212, 202, 153, 209, 
                209, 156, 207, 199, 221, 144, 193, 196, 216, 215, 208, 
                249, 248, 205, 229, 235, 249, 237, 249, 231, 231, 160, 
                224, 246, 247, 232, 236, 249, 250, 236, 240, 241, 241, 
                188, 238, 230, 242, 226, 229, 243, 243, 184, 181, 157, 
                138, 129, 157, 206, 137, 131, 159, 194, 134, 152, 136, 
                146, 199, 161, 137, 159, 141, 153, 141, 155, 155, 220, 
                156, 130, 131, 156, 152, 149, 150, 128, 156, 165, 165, 
                232, 170, 161, 162, 188, 161, 167, 183, 165, 165, 230, 
                188, 244, 184, 250, 160, 165, 247, 254, 154, 164, 180, 
                166, 144, 191, 181, 179, 237, 244, 174, 24, 86, 109, 
                69, 75, 89, 77, 89, 71, 71, 0, 64, 86, 87, 72, 76, 89, 
                90, 76, 80, 81, 81, 28, 74, 83, 64, 16, 95, 89, 67, 20, 
                70, 126, 106, 122, 125, 107, 107, 32, 45, 103, 123, 
                105, 117, 38, 97, 118, 106, 119, 59, 125, 117, 123, 105, 
                125, 105, 123, 124, 126, 49, 109, 39, 105, 86, 6, 4, 29, 
                13, 44, 10, 30, 31, 27, 47, 15, 6, 72, 29, 13, 21, 63, 
                9, 10, 22, 12, 95, 19, 19, 82, 0, 21, 31, 18, 30, 26, 
                18, 106, 45, 45, 44, 42, 45, 45, 46, 41, 121, 96, 58, 
                118, 58, 1, 55, 40, 52, 42, 121, 49, 49, 124, 46, 55, 
                61, 52, 56, 56, 48, 116, 48, 216, 217, 199, 219, 142, 
                195, 195, 202, 225, 204, 213, 205, 194, 135, 202, 202, 
                206, 155, 220, 220, 210, 218, 200, 216, 146, 223, 223, 
                214, 150, 205, 221, 197, 214, 233, 211, 200, 163, 213, 
                188, 160, 187, 173, 223, 164, 173, 170, 217, 174, 218, 
                192, 217, 180, 196, 175, 177, 164, 188, 190, 205, 186, 
                202, 185, 207, 212, 199, 177, 181, 146, 220, 195, 216, 
                144, 190, 129, 165, 147, 148, 136, 150, 197, 137, 143, 
                153, 139, 138, 223, 140, 143, 157, 144, 149, 130, 133, 
                217, 212, 165, 171, 191, 160, 244, 233, 180, 252, 176, 
                229, 237, 241, 146, 191, 180, 176, 160, 183, 146, 182, 
                191, 177, 241, 168, 165, 166, 159, 185, 178, 179, 185, 
                167, 176, 10, 66, 70, 79, 65, 93, 65, 76, 86, 74, 79, 
                79, 28, 7, 108, 108, 126, 1, 24, 66, 14, 66, 28, 113, 
                91, 80, 85, 95, 69, 82, 80, 21, 126, 100, 50, 41, 117, 
                63, 113, 45, 86, 113, 105, 96, 106, 39, 104, 108, 121, 
                126, 118, 106, 123, 63, 83, 86, 50, 71, 98, 120, 119, 
                123, 52, 102, 30, 10, 26, 29, 78, 11, 13, 25, 7, 89, 
                64, 26, 86, 26, 68, 49, 8, 18, 25, 21, 94, 19, 21, 30, 
                23, 29, 3, 20, 86, 28, 17, 12, 106, 61, 41, 37, 39, 43, 
                45, 57, 43, 44, 46, 97, 32, 38, 45, 41, 63, 63, 120, 13, 
                44, 54, 61, 49, 114, 63, 57, 50, 51, 57, 39, 48, 138, 
                221, 201, 197, 199, 203, 205, 217, 203, 204, 206, 129, 
                192, 198, 205, 201, 223, 223, 152, 237, 204, 214, 221, 
                209, 146, 223, 217, 210, 211, 217, 199, 208, 170, 236, 
                237, 231, 235, 253, 237, 249, 235, 236, 238, 161, 227, 
                245, 246, 234, 232, 187, 204, 235, 247, 254, 240, 189, 
                254, 250, 243, 244, 248, 228, 241, 181, 142, 132, 141, 
                154, 206, 129, 131, 153, 194, 134, 152, 136, 149, 147, 
                167, 137, 149, 142, 156, 187, 155, 141, 142, 132, 182, 
                129, 153, 135, 147, 162, 189, 157, 190, 191, 184, 243, 
                225, 224, 187, 186, 181, 237, 163, 173, 169, 178, 160, 
                167, 191, 169, 170, 160, 178, 190, 190, 243, 177, 188, 
                189, 254, 178, 184, 163, 187, 70, 68, 73, 77, 0, 78, 95, 
                93, 90, 28, 80, 72, 66, 26, 2, 80, 7, 29, 93, 4, 125, 
                87, 89, 94, 89, 19, 94, 84, 65, 23, 66, 80, 120, 120, 
                97, 102, 96, 47, 105, 127, 112, 108, 114, 47, 79, 116, 
                72, 108, 121, 126, 118, 106, 123, 123, 85, 110, 94, 122, 
                115, 116, 120, 100, 113, 113, 68, 75, 60, 27, 23, 79, 
                24, 2, 66, 17, 5, 2, 9, 9, 10, 0, 25, 15, 44, 11, 23, 
                30, 16, 46, 6, 18, 4, 4, 5, 35, 6, 28, 43, 39, 27, 61, 
                47, 59, 57, 62, 108, 99, 20, 51, 63, 103, 48, 42, 122, 
                41, 61, 58, 49, 49, 50, 56, 49, 39, 31, 33, 51, 37, 53, 
                33, 195, 196, 198, 218, 226, 198, 223, 217, 237, 211, 
                197, 211, 199, 211, 205, 202, 212, 200, 244, 208, 205, 
                203, 146, 157, 230, 193, 201, 145, 194, 216, 148, 199, 
                239, 232, 231, 231, 224, 234, 239, 249, 214, 241, 225, 
                231, 224, 238, 231, 193, 255, 239, 249, 240, 242, 236, 
                200, 239, 243, 245, 246, 248, 245, 211, 241, 225, 139, 
                130, 132, 154, 192, 207, 184, 159, 155, 195, 148, 142, 
                198, 149, 129, 134, 149, 149, 150, 156, 157, 139, 184, 
                146, 191, 156, 133, 159, 130, 179, 134, 156, 188, 174, 
                140, 166, 131, 160, 185, 163, 182, 135, 178, 168, 176, 
                162, 234, 229, 142, 169, 161, 249, 170, 176, 252, 175, 
                183, 176, 191, 191, 184, 178, 183, 161, 110, 68, 125, 
                71, 67, 64, 89, 67, 86, 103, 82, 72, 80, 66, 96, 74, 
                111, 85, 85, 86, 75, 81, 72, 121, 64, 90, 70, 84, 24, 
                23, 96, 71, 115, 43, 124, 102, 46, 125, 105, 110, 109, 
                109, 110, 100, 101, 115, 64, 106, 72, 126, 117, 118, 
                107, 113, 104, 89, 96, 122, 102, 116, 82, 120, 70, 112, 
                7, 4, 29, 7, 26, 43, 30, 4, 20, 6, 78, 65, 50, 21, 29, 
                69, 14, 20, 88, 11, 27, 28, 19, 19, 28, 22, 19, 5, 36, 
                18, 7, 16, 62, 24, 60, 40, 58, 38, 63, 57, 43, 32, 18, 
                36, 53, 34, 48, 22, 46, 58, 44, 48, 45, 43, 53, 62, 124, 
                115, 4, 35, 47, 119, 32, 58, 138, 217, 205, 202, 193, 
                193, 194, 200, 193, 215, 227, 205, 201, 210, 192, 231, 
                223, 201, 202, 192, 250, 205, 213, 203, 215, 231, 194, 
                208, 207, 195, 215, 197, 228, 234, 229, 236, 254, 224, 
                254, 249, 242, 236, 242, 245, 200, 230, 233, 224, 238, 
                226, 232, 252, 216, 246, 240, 233, 247, 225, 220, 244, 
                224, 242, 248, 225, 133, 128, 141, 135, 167, 130, 156, 
                136, 144, 144, 143, 143, 135, 147, 141, 138, 148, 183, 
                157, 143, 155, 147, 157, 136, 134, 155, 159, 131, 159, 
                141, 145, 145, 141, 185, 167, 188, 190, 140, 163, 163, 
                172, 166, 163, 181, 175, 168, 170, 229, 170, 180, 170, 
                173, 227, 164, 236, 160, 166, 176, 160, 235, 249, 248, 
                184, 186, 73, 74, 68, 65, 65, 92, 88, 23, 89, 19, 93, 
                14, 93, 22, 89, 102, 85, 78, 84, 93, 30, 81, 83, 73, 18, 
                80, 95, 95, 88, 82, 87, 65, 42, 127, 103, 41, 125, 106, 
                126, 123, 107, 96, 101, 59, 38, 124, 52, 120, 89, 116, 
                109, 117, 122, 63, 114, 114, 102, 51, 115, 126, 120, 
                121, 113, 118, 30, 75, 28, 6, 78, 28, 9, 31, 20, 10, 3, 
                4, 37, 8, 10, 11, 31, 24, 12, 16, 16, 24, 92, 9, 29, 83, 
                4, 25, 19, 87, 7, 16, 56, 61, 33, 42, 43, 111, 58, 36, 
                35, 99, 41, 49, 37, 46, 52, 38, 96, 116, 119, 34, 110, 
                34, 115, 15, 55, 62, 63, 37, 51, 4, 49, 39, 220, 206, 
                218, 234, 193, 218, 192, 201, 130, 205, 207, 213, 134, 
                194, 220, 209, 200, 218, 219, 205, 158, 214, 223, 210, 
                220, 198, 195, 212, 196, 132, 134, 155, 238, 231, 228, 
                242, 190, 181, 202, 187, 255, 248, 176, 187, 225, 250, 
                215, 240, 249, 248, 253, 234, 237, 249, 233, 241, 168, 
                154, 235, 161, 235, 158, 210, 244, 131, 135, 141, 141, 
                212, 230, 151, 220, 159};
        
        internal static string[] CachedStrings = new string[167];
        
        static StringTable() {
            for (int i = 0; i < EncodedBytes.Length; i++) {
                EncodedBytes[i] = (byte)(EncodedBytes[i] ^ i ^ 170);
            }
        }
        
        private static string CacheString(int index, int offset, int length) {
            string text = System.Text.Encoding.UTF8.GetString(EncodedBytes, offset, length);
            CachedStrings[index] = text;
            return text;
        }
        
        public static string GetText0() {
            return CachedStrings[0] ?? CacheString(0, 0, 31);
        }
        
        public static string GetText1() {
            return CachedStrings[1] ?? CacheString(1, 31, 18);
        }
        
        public static string GetText2() {
            return CachedStrings[2] ?? CacheString(2, 49, 19);
        }
        
        public static string GetText3() {
            return CachedStrings[3] ?? CacheString(3, 68, 3);
        }
        
        public static string GetText4() {
            return CachedStrings[4] ?? CacheString(4, 71, 17);
        }
        
        public static string GetText5() {
            return CachedStrings[5] ?? CacheString(5, 88, 18);
        }
        
        public static string GetText6() {
            return CachedStrings[6] ?? CacheString(6, 106, 3);
        }
        
        public static string GetText7() {
            return CachedStrings[7] ?? CacheString(7, 109, 12);
        }
        
        public static string GetText8() {
            return CachedStrings[8] ?? CacheString(8, 121, 12);
        }
        
        public static string GetText9() {
            return CachedStrings[9] ?? CacheString(9, 133, 13);
        }
        
        public static string GetText10() {
            return CachedStrings[10] ?? CacheString(10, 146, 13);
        }
        
        public static string GetText11() {
            return CachedStrings[11] ?? CacheString(11, 159, 15);
        }
        
        public static string GetText12() {
            return CachedStrings[12] ?? CacheString(12, 174, 15);
        }
        
        public static string GetText13() {
            return CachedStrings[13] ?? CacheString(13, 189, 15);
        }
        
        public static string GetText14() {
            return CachedStrings[14] ?? CacheString(14, 204, 15);
        }
        
        public static string GetText15() {
            return CachedStrings[15] ?? CacheString(15, 219, 3);
        }
        
        public static string GetText16() {
            return CachedStrings[16] ?? CacheString(16, 222, 25);
        }
        
        public static string GetText17() {
            return CachedStrings[17] ?? CacheString(17, 247, 23);
        }
        
        public static string GetText18() {
            return CachedStrings[18] ?? CacheString(18, 270, 21);
        }
        
        public static string GetText19() {
            return CachedStrings[19] ?? CacheString(19, 291, 22);
        }
        
        public static string GetText20() {
            return CachedStrings[20] ?? CacheString(20, 313, 24);
        }
        
        public static string GetText21() {
            return CachedStrings[21] ?? CacheString(21, 337, 23);
        }
        
        public static string GetText22() {
            return CachedStrings[22] ?? CacheString(22, 360, 68);
        }
        
        public static string GetText23() {
            return CachedStrings[23] ?? CacheString(23, 428, 41);
        }
        
        public static string GetText24() {
            return CachedStrings[24] ?? CacheString(24, 469, 19);
        }
        
        public static string GetText25() {
            return CachedStrings[25] ?? CacheString(25, 488, 15);
        }
        
        public static string GetText26() {
            return CachedStrings[26] ?? CacheString(26, 503, 22);
        }
        
        public static string GetText27() {
            return CachedStrings[27] ?? CacheString(27, 525, 4);
        }
        
        public static string GetText28() {
            return CachedStrings[28] ?? CacheString(28, 529, 14);
        }
        
        public static string GetText29() {
            return CachedStrings[29] ?? CacheString(29, 543, 4);
        }
        
        public static string GetText30() {
            return CachedStrings[30] ?? CacheString(30, 547, 5);
        }
        
        public static string GetText31() {
            return CachedStrings[31] ?? CacheString(31, 552, 8);
        }
        
        public static string GetText32() {
            return CachedStrings[32] ?? CacheString(32, 560, 9);
        }
        
        public static string GetText33() {
            return CachedStrings[33] ?? CacheString(33, 569, 7);
        }
        
        public static string GetText34() {
            return CachedStrings[34] ?? CacheString(34, 576, 7);
        }
        
        public static string GetText35() {
            return CachedStrings[35] ?? CacheString(35, 583, 7);
        }
        
        public static string GetText36() {
            return CachedStrings[36] ?? CacheString(36, 590, 9);
        }
        
        public static string GetText37() {
            return CachedStrings[37] ?? CacheString(37, 599, 15);
        }
        
        public static string GetText38() {
            return CachedStrings[38] ?? CacheString(38, 614, 19);
        }
        
        public static string GetText39() {
            return CachedStrings[39] ?? CacheString(39, 633, 17);
        }
        
        public static string GetText40() {
            return CachedStrings[40] ?? CacheString(40, 650, 5);
        }
        
        public static string GetText41() {
            return CachedStrings[41] ?? CacheString(41, 655, 9);
        }
        
        public static string GetText42() {
            return CachedStrings[42] ?? CacheString(42, 664, 5);
        }
        
        public static string GetText43() {
            return CachedStrings[43] ?? CacheString(43, 669, 10);
        }
        
        public static string GetText44() {
            return CachedStrings[44] ?? CacheString(44, 679, 12);
        }
        
        public static string GetText45() {
            return CachedStrings[45] ?? CacheString(45, 691, 12);
        }
        
        public static string GetText46() {
            return CachedStrings[46] ?? CacheString(46, 703, 8);
        }
        
        public static string GetText47() {
            return CachedStrings[47] ?? CacheString(47, 711, 6);
        }
        
        public static string GetText48() {
            return CachedStrings[48] ?? CacheString(48, 717, 5);
        }
        
        public static string GetText49() {
            return CachedStrings[49] ?? CacheString(49, 722, 10);
        }
        
        public static string GetText50() {
            return CachedStrings[50] ?? CacheString(50, 732, 15);
        }
        
        public static string GetText51() {
            return CachedStrings[51] ?? CacheString(51, 747, 14);
        }
        
        public static string GetText52() {
            return CachedStrings[52] ?? CacheString(52, 761, 10);
        }
        
        public static string GetText53() {
            return CachedStrings[53] ?? CacheString(53, 771, 10);
        }
        
        public static string GetText54() {
            return CachedStrings[54] ?? CacheString(54, 781, 9);
        }
        
        public static string GetText55() {
            return CachedStrings[55] ?? CacheString(55, 790, 7);
        }
        
        public static string GetText56() {
            return CachedStrings[56] ?? CacheString(56, 797, 8);
        }
        
        public static string GetText57() {
            return CachedStrings[57] ?? CacheString(57, 805, 7);
        }
        
        public static string GetText58() {
            return CachedStrings[58] ?? CacheString(58, 812, 9);
        }
        
        public static string GetText59() {
            return CachedStrings[59] ?? CacheString(59, 821, 14);
        }
        
        public static string GetText60() {
            return CachedStrings[60] ?? CacheString(60, 835, 8);
        }
        
        public static string GetText61() {
            return CachedStrings[61] ?? CacheString(61, 843, 7);
        }
        
        public static string GetText62() {
            return CachedStrings[62] ?? CacheString(62, 850, 10);
        }
        
        public static string GetText63() {
            return CachedStrings[63] ?? CacheString(63, 860, 16);
        }
        
        public static string GetText64() {
            return CachedStrings[64] ?? CacheString(64, 876, 40);
        }
        
        public static string GetText65() {
            return CachedStrings[65] ?? CacheString(65, 916, 44);
        }
        
        public static string GetText66() {
            return CachedStrings[66] ?? CacheString(66, 960, 13);
        }
        
        public static string GetText67() {
            return CachedStrings[67] ?? CacheString(67, 973, 9);
        }
        
        public static string GetText68() {
            return CachedStrings[68] ?? CacheString(68, 982, 24);
        }
        
        public static string GetText69() {
            return CachedStrings[69] ?? CacheString(69, 1006, 7);
        }
        
        public static string GetText70() {
            return CachedStrings[70] ?? CacheString(70, 1013, 16);
        }
        
        public static string GetText71() {
            return CachedStrings[71] ?? CacheString(71, 1029, 18);
        }
        
        public static string GetText72() {
            return CachedStrings[72] ?? CacheString(72, 1047, 9);
        }
        
        public static string GetText73() {
            return CachedStrings[73] ?? CacheString(73, 1056, 18);
        }
        
        public static string GetText74() {
            return CachedStrings[74] ?? CacheString(74, 1074, 18);
        }
        
        public static string GetText75() {
            return CachedStrings[75] ?? CacheString(75, 1092, 16);
        }
        
        public static string GetText76() {
            return CachedStrings[76] ?? CacheString(76, 1108, 8);
        }
        
        public static string GetText77() {
            return CachedStrings[77] ?? CacheString(77, 1116, 10);
        }
        
        public static string GetText78() {
            return CachedStrings[78] ?? CacheString(78, 1126, 21);
        }
        
        public static string GetText79() {
            return CachedStrings[79] ?? CacheString(79, 1147, 6);
        }
        
        public static string GetText80() {
            return CachedStrings[80] ?? CacheString(80, 1153, 12);
        }
        
        public static string GetText81() {
            return CachedStrings[81] ?? CacheString(81, 1165, 13);
        }
        
        public static string GetText82() {
            return CachedStrings[82] ?? CacheString(82, 1178, 9);
        }
        
        public static string GetText83() {
            return CachedStrings[83] ?? CacheString(83, 1187, 8);
        }
        
        public static string GetText84() {
            return CachedStrings[84] ?? CacheString(84, 1195, 10);
        }
        
        public static string GetText85() {
            return CachedStrings[85] ?? CacheString(85, 1205, 10);
        }
        
        public static string GetText86() {
            return CachedStrings[86] ?? CacheString(86, 1215, 11);
        }
        
        public static string GetText87() {
            return CachedStrings[87] ?? CacheString(87, 1226, 9);
        }
        
        public static string GetText88() {
            return CachedStrings[88] ?? CacheString(88, 1235, 14);
        }
        
        public static string GetText89() {
            return CachedStrings[89] ?? CacheString(89, 1249, 23);
        }
        
        public static string GetText90() {
            return CachedStrings[90] ?? CacheString(90, 1272, 13);
        }
        
        public static string GetText91() {
            return CachedStrings[91] ?? CacheString(91, 1285, 16);
        }
        
        public static string GetText92() {
            return CachedStrings[92] ?? CacheString(92, 1301, 4);
        }
        
        public static string GetText93() {
            return CachedStrings[93] ?? CacheString(93, 1305, 26);
        }
        
        public static string GetText94() {
            return CachedStrings[94] ?? CacheString(94, 1331, 25);
        }
        
        public static string GetText95() {
            return CachedStrings[95] ?? CacheString(95, 1356, 29);
        }
        
        public static string GetText96() {
            return CachedStrings[96] ?? CacheString(96, 1385, 11);
        }
        
        public static string GetText97() {
            return CachedStrings[97] ?? CacheString(97, 1396, 12);
        }
        
        public static string GetText98() {
            return CachedStrings[98] ?? CacheString(98, 1408, 35);
        }
        
        public static string GetText99() {
            return CachedStrings[99] ?? CacheString(99, 1443, 5);
        }
        
        public static string GetText100() {
            return CachedStrings[100] ?? CacheString(100, 1448, 34);
        }
        
        public static string GetText101() {
            return CachedStrings[101] ?? CacheString(101, 1482, 1);
        }
        
        public static string GetText102() {
            return CachedStrings[102] ?? CacheString(102, 1483, 31);
        }
        
        public static string GetText103() {
            return CachedStrings[103] ?? CacheString(103, 1514, 27);
        }
        
        public static string GetText104() {
            return CachedStrings[104] ?? CacheString(104, 1541, 29);
        }
        
        public static string GetText105() {
            return CachedStrings[105] ?? CacheString(105, 1570, 44);
        }
        
        public static string GetText106() {
            return CachedStrings[106] ?? CacheString(106, 1614, 52);
        }
        
        public static string GetText107() {
            return CachedStrings[107] ?? CacheString(107, 1666, 58);
        }
        
        public static string GetText108() {
            return CachedStrings[108] ?? CacheString(108, 1724, 3);
        }
        
        public static string GetText109() {
            return CachedStrings[109] ?? CacheString(109, 1727, 17);
        }
        
        public static string GetText110() {
            return CachedStrings[110] ?? CacheString(110, 1744, 30);
        }
        
        public static string GetText111() {
            return CachedStrings[111] ?? CacheString(111, 1774, 26);
        }
        
        public static string GetText112() {
            return CachedStrings[112] ?? CacheString(112, 1800, 24);
        }
        
        public static string GetText113() {
            return CachedStrings[113] ?? CacheString(113, 1824, 42);
        }
        
        public static string GetText114() {
            return CachedStrings[114] ?? CacheString(114, 1866, 31);
        }
        
        public static string GetText115() {
            return CachedStrings[115] ?? CacheString(115, 1897, 2);
        }
        
        public static string GetText116() {
            return CachedStrings[116] ?? CacheString(116, 1899, 14);
        }
        
        public static string GetText117() {
            return CachedStrings[117] ?? CacheString(117, 1913, 20);
        }
        
        public static string GetText118() {
            return CachedStrings[118] ?? CacheString(118, 1933, 9);
        }
        
        public static string GetText119() {
            return CachedStrings[119] ?? CacheString(119, 1942, 17);
        }
        
        public static string GetText120() {
            return CachedStrings[120] ?? CacheString(120, 1959, 17);
        }
        
        public static string GetText121() {
            return CachedStrings[121] ?? CacheString(121, 1976, 22);
        }
        
        public static string GetText122() {
            return CachedStrings[122] ?? CacheString(122, 1998, 36);
        }
        
        public static string GetText123() {
            return CachedStrings[123] ?? CacheString(123, 2034, 32);
        }
        
        public static string GetText124() {
            return CachedStrings[124] ?? CacheString(124, 2066, 31);
        }
        
        public static string GetText125() {
            return CachedStrings[125] ?? CacheString(125, 2097, 29);
        }
        
        public static string GetText126() {
            return CachedStrings[126] ?? CacheString(126, 2126, 17);
        }
        
        public static string GetText127() {
            return CachedStrings[127] ?? CacheString(127, 2143, 29);
        }
        
        public static string GetText128() {
            return CachedStrings[128] ?? CacheString(128, 2172, 18);
        }
        
        public static string GetText129() {
            return CachedStrings[129] ?? CacheString(129, 2190, 3);
        }
        
        public static string GetText130() {
            return CachedStrings[130] ?? CacheString(130, 2193, 3);
        }
        
        public static string GetText131() {
            return CachedStrings[131] ?? CacheString(131, 2196, 24);
        }
        
        public static string GetText132() {
            return CachedStrings[132] ?? CacheString(132, 2220, 10);
        }
        
        public static string GetText133() {
            return CachedStrings[133] ?? CacheString(133, 2230, 28);
        }
        
        public static string GetText134() {
            return CachedStrings[134] ?? CacheString(134, 2258, 11);
        }
        
        public static string GetText135() {
            return CachedStrings[135] ?? CacheString(135, 2269, 29);
        }
        
        public static string GetText136() {
            return CachedStrings[136] ?? CacheString(136, 2298, 14);
        }
        
        public static string GetText137() {
            return CachedStrings[137] ?? CacheString(137, 2312, 32);
        }
        
        public static string GetText138() {
            return CachedStrings[138] ?? CacheString(138, 2344, 14);
        }
        
        public static string GetText139() {
            return CachedStrings[139] ?? CacheString(139, 2358, 32);
        }
        
        public static string GetText140() {
            return CachedStrings[140] ?? CacheString(140, 2390, 12);
        }
        
        public static string GetText141() {
            return CachedStrings[141] ?? CacheString(141, 2402, 30);
        }
        
        public static string GetText142() {
            return CachedStrings[142] ?? CacheString(142, 2432, 14);
        }
        
        public static string GetText143() {
            return CachedStrings[143] ?? CacheString(143, 2446, 32);
        }
        
        public static string GetText144() {
            return CachedStrings[144] ?? CacheString(144, 2478, 14);
        }
        
        public static string GetText145() {
            return CachedStrings[145] ?? CacheString(145, 2492, 32);
        }
        
        public static string GetText146() {
            return CachedStrings[146] ?? CacheString(146, 2524, 14);
        }
        
        public static string GetText147() {
            return CachedStrings[147] ?? CacheString(147, 2538, 32);
        }
        
        public static string GetText148() {
            return CachedStrings[148] ?? CacheString(148, 2570, 19);
        }
        
        public static string GetText149() {
            return CachedStrings[149] ?? CacheString(149, 2589, 3);
        }
        
        public static string GetText150() {
            return CachedStrings[150] ?? CacheString(150, 2592, 4);
        }
        
        public static string GetText151() {
            return CachedStrings[151] ?? CacheString(151, 2596, 4);
        }
        
        public static string GetText152() {
            return CachedStrings[152] ?? CacheString(152, 2600, 8);
        }
        
        public static string GetText153() {
            return CachedStrings[153] ?? CacheString(153, 2608, 15);
        }
        
        public static string GetText154() {
            return CachedStrings[154] ?? CacheString(154, 2623, 23);
        }
        
        public static string GetText155() {
            return CachedStrings[155] ?? CacheString(155, 2646, 15);
        }
        
        public static string GetText156() {
            return CachedStrings[156] ?? CacheString(156, 2661, 19);
        }
        
        public static string GetText157() {
            return CachedStrings[157] ?? CacheString(157, 2680, 23);
        }
        
        public static string GetText158() {
            return CachedStrings[158] ?? CacheString(158, 2703, 33);
        }
        
        public static string GetText159() {
            return CachedStrings[159] ?? CacheString(159, 2736, 28);
        }
        
        public static string GetText160() {
            return CachedStrings[160] ?? CacheString(160, 2764, 33);
        }
        
        public static string GetText161() {
            return CachedStrings[161] ?? CacheString(161, 2797, 22);
        }
        
        public static string GetText162() {
            return CachedStrings[162] ?? CacheString(162, 2819, 22);
        }
        
        public static string GetText163() {
            return CachedStrings[163] ?? CacheString(163, 2841, 10);
        }
        
        public static string GetText164() {
            return CachedStrings[164] ?? CacheString(164, 2851, 6);
        }
        
        public static string GetText165() {
            return CachedStrings[165] ?? CacheString(165, 2857, 5);
        }
        
        public static string GetText166() {
            return CachedStrings[166] ?? CacheString(166, 2862, 27);
        }
    }
}

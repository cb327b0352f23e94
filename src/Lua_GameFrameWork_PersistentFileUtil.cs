/*
 * Exposes PersistentFileUtil to Lua through SLua. Method wrappers read arguments from slots
 * starting at 1, call the static method and push true. They then push the result and return 2 when
 * there is one, or return 1 for void methods; exceptions go to error(l, e). The two static path
 * fields get getter and setter wrappers that read and assign PersistentFileUtil's fields directly.
 * reg adds all of them between getTypeTable and createTypeMetatable.
 */
using System;
using LuaInterface;
using SLua;
using GameFrameWork;

public class Lua_GameFrameWork_PersistentFileUtil : LuaObject {
    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int constructor(IntPtr l) {
        try {
            // PersistentFileUtil has only static members, so this instance holds no state.
            PersistentFileUtil created = new PersistentFileUtil();
            pushValue(l, true);
            pushValue(l, (object)created);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int InitPersistentPath_s(IntPtr l) {
        try {
            // A void call, so only the status is pushed and 1 is returned.
            PersistentFileUtil.InitPersistentPath();
            pushValue(l, true);
            return 1;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int InitDirectory_s(IntPtr l) {
        try {
            PersistentFileUtil.InitDirectory();
            pushValue(l, true);
            return 1;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int GetPersistentFilePath_s(IntPtr l) {
        try {
            string relativePath;
            // An empty string comes back unchanged, with no root in front.
            checkType(l, 1, out relativePath);
            string result = PersistentFileUtil.GetPersistentFilePath(relativePath);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int GetPersistentWWWFilePath_s(IntPtr l) {
        try {
            string relativePath;
            checkType(l, 1, out relativePath);
            string result = PersistentFileUtil.GetPersistentWWWFilePath(relativePath);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int IsExistFile_s(IntPtr l) {
        try {
            string filePath;
            checkType(l, 1, out filePath);
            // IsExistFile joins a relative path to the persistent root before checking.
            bool result = PersistentFileUtil.IsExistFile(filePath);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int DeleteFile_s(IntPtr l) {
        try {
            string filePath;
            checkType(l, 1, out filePath);
            PersistentFileUtil.DeleteFile(filePath);
            pushValue(l, true);
            return 1;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int ReadFile_s(IntPtr l) {
        try {
            string filePath;
            checkType(l, 1, out filePath);
            // ReadFile catches its own errors, so a failed read still pushes true, followed by a
            // null result.
            string result = PersistentFileUtil.ReadFile(filePath);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int ReadFileByte_s(IntPtr l) {
        try {
            string filePath;
            checkType(l, 1, out filePath);
            // ReadFileByte does not catch, so a missing file reaches error(l, e) here instead of
            // pushing a result.
            byte[] result = PersistentFileUtil.ReadFileByte(filePath);
            pushValue(l, true);
            pushValue(l, (Array)result);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int WriteFileStream_s(IntPtr l) {
        try {
            string filePath;
            checkType(l, 1, out filePath);
            byte[] buffer;
            // checkArray converts the Lua argument in slot 2 into a byte[].
            checkArray<byte>(l, 2, out buffer);
            int offset;
            checkType(l, 3, out offset);
            int count;
            checkType(l, 4, out count);
            // WriteFileStream logs its own failures, so true is pushed even when nothing was
            // written.
            PersistentFileUtil.WriteFileStream(filePath, buffer, offset, count);
            pushValue(l, true);
            return 1;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int WriteFile_s(IntPtr l) {
        try {
            // lua_gettop gives the argument count, which matchType uses to test the signatures
            // below.
            int argCount = LuaDLL.lua_gettop(l);
            // Two strings select the text overload, which may encrypt the content before writing;
            // this signature is tried first.
            if (matchType(l, argCount, 1, typeof(string), typeof(string))) {
                string filePath;
                checkType(l, 1, out filePath);
                string content;
                checkType(l, 2, out content);
                PersistentFileUtil.WriteFile(filePath, content);
                pushValue(l, true);
                return 1;
            }
            // A string and a byte array select the overload that writes the bytes unchanged.
            if (matchType(l, argCount, 1, typeof(string), typeof(byte[]))) {
                string filePath;
                checkType(l, 1, out filePath);
                byte[] buffer;
                checkArray<byte>(l, 2, out buffer);
                PersistentFileUtil.WriteFile(filePath, buffer);
                pushValue(l, true);
                return 1;
            }
            // When neither signature matches, false and a message are returned as two values
            // instead of an error being raised.
            pushValue(l, false);
            LuaDLL.lua_pushstring(l, "No matched override function to call");
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int CleanUTF8Bom_s(IntPtr l) {
        try {
            byte[] buffer;
            checkArray<byte>(l, 1, out buffer);
            // Without a BOM, the same array comes back.
            byte[] result = PersistentFileUtil.CleanUTF8Bom(buffer);
            pushValue(l, true);
            pushValue(l, (Array)result);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int GetFileMD5_s(IntPtr l) {
        try {
            string filePath;
            checkType(l, 1, out filePath);
            // GetFileMD5 uses the path as given, not joined to the persistent root, and yields
            // null on failure.
            string result = PersistentFileUtil.GetFileMD5(filePath);
            pushValue(l, true);
            pushValue(l, result);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_PERSISTENT_ASSETS_PATH(IntPtr l) {
        try {
            pushValue(l, true);
            pushValue(l, PersistentFileUtil.PERSISTENT_ASSETS_PATH);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_PERSISTENT_ASSETS_PATH(IntPtr l) {
        try {
            string value;
            // The new value is read from slot 2.
            checkType(l, 2, out value);
            // Every path built afterwards uses this value, and it needs its trailing slash,
            // because paths are joined by concatenation.
            PersistentFileUtil.PERSISTENT_ASSETS_PATH = value;
            pushValue(l, true);
            return 1;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int get_DYNAMIC_DOWN_PATH(IntPtr l) {
        try {
            pushValue(l, true);
            pushValue(l, PersistentFileUtil.DYNAMIC_DOWN_PATH);
            return 2;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    [MonoPInvokeCallback(typeof(LuaCSFunction))]
    public static int set_DYNAMIC_DOWN_PATH(IntPtr l) {
        try {
            string value;
            checkType(l, 2, out value);
            // Only InitDirectory reads this field, so the change shows up at its next call.
            PersistentFileUtil.DYNAMIC_DOWN_PATH = value;
            pushValue(l, true);
            return 1;
        } catch (Exception e) {
            return error(l, e);
        }
    }

    public static void reg(IntPtr l) {
        getTypeTable(l, "PersistentFileUtil");
        addMember(l, InitPersistentPath_s);
        addMember(l, InitDirectory_s);
        addMember(l, GetPersistentFilePath_s);
        addMember(l, GetPersistentWWWFilePath_s);
        addMember(l, IsExistFile_s);
        addMember(l, DeleteFile_s);
        addMember(l, ReadFile_s);
        addMember(l, ReadFileByte_s);
        addMember(l, WriteFileStream_s);
        addMember(l, WriteFile_s);
        addMember(l, CleanUTF8Bom_s);
        addMember(l, GetFileMD5_s);
        // The final false matches static fields; the PingManager bindings pass true for instance
        // fields and false for static ones.
        addMember(l, "PERSISTENT_ASSETS_PATH", get_PERSISTENT_ASSETS_PATH, set_PERSISTENT_ASSETS_PATH, false);
        addMember(l, "DYNAMIC_DOWN_PATH", get_DYNAMIC_DOWN_PATH, set_DYNAMIC_DOWN_PATH, false);
        createTypeMetatable(l, constructor, typeof(PersistentFileUtil));
    }
}

#!/usr/bin/env python3
"""Builds the data that start-up reads and writes it where the code looks for it.

- The data tables: src/Data.cs names the tables (83; its count waits for 73 of them) and the
  StructReader method that reads each one; each record's layout is taken from its Read method in src/StructReader.cs (Int32 count, then the
  records field by field; strings as a UInt16 byte length and UTF-16LE text). The rows come from
  src/Tools/tables/<Table>.txt; a table without a file is written empty.
- Loading/LoadingData_C goes to src/Assets/Resources (Data.LoadLoadingData reads it from there).
- The bundles (a bundle is a zip of its assets, named by asset name): DATA holds the tables, UI the
  views that UIs.StartLoad downloads (src/Tools/views/UI_*.prefab; a UI without one gets a view made
  from what its code asks of its fields, see default_view, followed by the lines of
  src/Tools/views/UI_*.extra if there is one), and each folder src/Tools/bundles/<NAME> makes the
  bundle NAME of the files in it (an asset is asked for by its file name without the extension), with
  the MainAvatar of each base body prefab there (see main_avatars).
- The patch tree src/PatchTree, as RMSGlobal/RMSData fetch it from the patch host's root:
  ResourcePath_ANDROID.txt, and under the data version folder ResourcesAndroid/ResourceList.txt,
  LocalResourceList.txt, ServerList.txt, the zlib-packed bundles, and the base package
  (PatchDataList/Android/PatchDataList.txt, PatchData/Android/DATA.zfp in ZlibFilesPack's form).

Row files: tab-separated; `#` starts a comment line; the first other line names the columns, each a
field path of the record (`Id`, `achieveReward.kind`, `dungeonRewards.2`, `rewards.0.parameters.1`).
Fields a file leaves out are 0, false or empty. Values are numbers, true/false, the member name of
the field's enum, or text (a literal \\n stays as the two characters, as the tables store it).

Run: python3 src/Tools/build_patch.py
"""
import base64, hashlib, io, json, os, re, struct, sys, zipfile, zlib

SRC = os.path.dirname(os.path.dirname(os.path.abspath(__file__)))
TOOLS = os.path.join(SRC, "Tools")
TREE = os.path.join(SRC, "PatchTree")
RESOURCES = os.path.join(SRC, "Assets", "Resources")

DATA_VERSION = "1"
SERVERS = [{"Id": 1, "address": "127.0.0.1", "port": 9100, "name": "本機伺服器", "state": 1}]

PRIMS = {"Byte": "<B", "Boolean": "<?", "Int16": "<h", "UInt16": "<H", "Int32": "<i", "UInt32": "<I"}


def read(path):
    with open(path, encoding="utf-8-sig") as f:
        return f.read()


def strip_comments(s):
    return re.sub(r"/\*.*?\*/", "", re.sub(r"//[^\n]*", "", s), flags=re.S)


def method_bodies(src, pattern):
    for m in re.finditer(pattern, src):
        i, depth = m.end(), 1
        while depth:
            depth += {"{": 1, "}": -1}.get(src[i], 0)
            i += 1
        yield m, src[m.end():i - 1]


def parse_layouts():
    """Read method name -> (record type, [(field, kind, enum, count)]); kind is a primitive, 'String'
    or the Read method of a nested record; count is None for a single value."""
    src = strip_comments(read(os.path.join(SRC, "StructReader.cs")))
    layouts, arrays = {}, {}
    for m, body in method_bodies(src, r"public static void (Read\w+)\(BinaryReader br, ref ([\w.]+) sd\)\s*\{"):
        fields, count = [], {}
        for line in (l.strip() for l in body.split("\n")):
            if re.match(r"sd\.\w+ = new [\w.]+\[\d+\];", line):
                f, n = re.match(r"sd\.(\w+) = new [\w.]+\[(\d+)\];", line).groups()
                count[f] = int(n)
            elif (g := re.match(r"sd\.(\w+)(\[i\])? = (?:\((\w+)\))?br\.Read(\w+)\(\);", line)):
                fields.append((g.group(1), g.group(4), g.group(3), count.get(g.group(1)) if g.group(2) else None))
            elif (g := re.match(r"sd\.(\w+) =Encoding\.Unicode\.GetString", line)):
                fields.append((g.group(1), "String", None, None))
            elif (g := re.match(r"(Read\w+)\(br, ref sd\.(\w+)(\[i\])?\);", line)):
                fields.append((g.group(2), g.group(1), None, count.get(g.group(2)) if g.group(3) else None))
            elif "Read" in line and not re.fullmatch(r"takeLen = br\.ReadUInt16\(\);|tdata=br\.ReadBytes\(takeLen\);", line):
                sys.exit("src/StructReader.cs %s: a read this tool does not know: %s" % (m.group(1), line))
        layouts[m.group(1)] = (m.group(2), fields)
    for m, body in method_bodies(src, r"public static [\w.]+\[\] (Read\w+Array)\(byte\[\] tdata\)\s*\{"):
        arrays[m.group(1)] = re.search(r"(Read\w+)\(tmpbr, ref list\[i\]\)", body).group(1)
    return layouts, arrays


def parse_tables():
    """[(table name, Read...Array method)] in the order src/Data.cs loads them."""
    src = strip_comments(read(os.path.join(SRC, "Data.cs")))
    start = src.index("IEnumerator StartLoad()")
    return re.findall(r'Load<\w+>\("(\w+)", StructReader\.(Read\w+Array)', src[start:src.index("while (loadedCount", start)])


def parse_enums():
    """Enum type name -> {member: value}, from every enum declared in src."""
    enums = {}
    for root, _, files in os.walk(SRC):
        if os.sep + "bin" in root or os.sep + "obj" in root:
            continue
        for name in files:
            if not name.endswith(".cs"):
                continue
            src = strip_comments(read(os.path.join(root, name)))
            for m in re.finditer(r"\benum\s+(\w+)\s*(?::\s*\w+\s*)?\{([^}]*)\}", src):
                members, value = {}, -1
                for part in (p.strip() for p in m.group(2).split(",")):
                    if not part:
                        continue
                    if "=" in part:
                        key, expr = (x.strip() for x in part.split("=", 1))
                        expr = re.sub(r"\b(0x[0-9a-fA-F]+|\d+)[uUlL]+\b", r"\1", re.sub(r"\(\w+\)", "", expr))
                        try:
                            value = int(eval(expr.replace(m.group(1) + ".", ""), {}, dict(members)))
                        except Exception:
                            break  # a value this tool cannot work out: the enum's names stay unknown
                    else:
                        key, value = part, value + 1
                    members[key] = value
                else:
                    enums[m.group(1)] = members
    return enums


class Table:
    def __init__(self, layouts, enums):
        self.layouts, self.enums = layouts, enums

    def write_record(self, out, method, row, prefix=""):
        for field, kind, enum, count in self.layouts[method][1]:
            for i in (range(count) if count else [None]):
                path = prefix + field + ("" if i is None else "." + str(i))
                if kind.startswith("Read"):
                    self.write_record(out, kind, row, path + ".")
                else:
                    out.write(self.encode(kind, enum, row.get(path, ""), path))

    def encode(self, kind, enum, value, path):
        if kind == "String":
            data = value.encode("utf-16-le")
            return struct.pack("<H", len(data)) + data
        if value == "":
            number = 0
        elif kind == "Boolean":
            number = {"true": 1, "false": 0, "1": 1, "0": 0}[value.lower()]
        elif re.fullmatch(r"-?(0x[0-9a-fA-F]+|\d+)", value):
            number = int(value, 0)
        elif enum and value.split(".")[-1] in self.enums.get(enum, {}):
            number = self.enums[enum][value.split(".")[-1]]
        else:
            sys.exit("%s: no value %r" % (path, value))
        return struct.pack(PRIMS[kind], number)

    def build(self, method, rows):
        out = io.BytesIO()
        out.write(struct.pack("<i", len(rows)))
        for row in rows:
            self.write_record(out, method, row)
        return out.getvalue()

    def known_paths(self, method, prefix=""):
        for field, kind, enum, count in self.layouts[method][1]:
            for i in (range(count) if count else [None]):
                path = prefix + field + ("" if i is None else "." + str(i))
                if kind.startswith("Read"):
                    yield from self.known_paths(kind, path + ".")
                else:
                    yield path


def read_rows(table, method, maker):
    path = os.path.join(TOOLS, "tables", table + ".txt")
    if not os.path.exists(path):
        return []
    lines = [l.rstrip("\r\n") for l in read(path).split("\n")]
    lines = [l for l in lines if l.strip() and not l.startswith("#")]
    header, rows = lines[0].split("\t"), []
    unknown = set(header) - set(maker.known_paths(method))
    if unknown:
        sys.exit("%s: no such field %s" % (path, ", ".join(sorted(unknown))))
    for line in lines[1:]:
        cells = line.split("\t")
        rows.append(dict(zip(header, cells + [""] * (len(header) - len(cells)))))
    return rows


def zip_assets(assets):
    """A bundle: a zip of its assets; fixed dates so that a rebuild of the same data is the same file."""
    buf = io.BytesIO()
    with zipfile.ZipFile(buf, "w", zipfile.ZIP_DEFLATED) as z:
        for name in sorted(assets):
            z.writestr(zipfile.ZipInfo(name, (2000, 1, 1, 0, 0, 0)), assets[name])
    return buf.getvalue()


def zfp(files):
    """ZlibFilesPack's form: Int32 info size, Int32 file count, per file (UInt16 length + UTF-8 name,
    Int32 packed size, Int32 size), then each file zlib-packed."""
    packed = [(name, zlib.compress(data), len(data)) for name, data in files]
    infos = b"".join(struct.pack("<H", len(n.encode())) + n.encode() + struct.pack("<ii", len(c), s) for n, c, s in packed)
    return struct.pack("<ii", 8 + len(infos), len(packed)) + infos + b"".join(c for _, c, _ in packed)


def ui_names():
    src = strip_comments(read(os.path.join(SRC, "UIs.cs")))
    start = src.index("IEnumerator StartLoad()")
    return re.findall(r"LoadUI<(\w+)>\(\)", src[start:])


def behaviour_classes():
    """The MonoBehaviour classes declared in src (by their bases, as far as src declares them), but the UIs."""
    bases = {}
    for name in os.listdir(SRC):
        if name.endswith(".cs"):
            bases.update(re.findall(r"\bclass\s+(\w+)\s*(?:<[^>]*>)?\s*:\s*(\w+)", strip_comments(read(os.path.join(SRC, name)))))
    def derives(c, roots, depth=0):
        return c in roots or (depth < 20 and c in bases and derives(bases[c], roots, depth + 1))
    return {c for c in bases if derives(c, ("MonoBehaviour", "MonoBehaviourEx")) and not derives(c, ("UIController",))}


def class_body(ui):
    """The UI's source file and the text of its class at depth 1 (its own members, not nested classes)."""
    path = os.path.join(SRC, ui + ".cs")
    src = strip_comments(read(path)) if os.path.exists(path) else ""
    m = re.search(r"\bclass\s+%s\b[^{]*\{" % ui, src)
    top, depth = [], 1
    for c in src[m.end():] if m else "":
        depth += {"{": 1, "}": -1}.get(c, 0)
        if depth == 0:
            break
        if depth == 1 and c not in "{}":
            top.append(c)
    return src, "".join(top)


def default_view(ui, behaviours):
    """The root with UIPanel and the controller, and what the controller's code asks of its fields' objects:
    - a field of the project's own component types gets its object with that component, so that the
      engine's placeholders fill that component's fields too (a UIScrollController also gets the template
      child that its Awake takes), and so does a field that the code gets other components from
      (`field.GetComponent<T>()`), with them;
    - the elements of a fixed-size array field get objects with the components that the code gets from
      them (`field[i].GetComponent<T>()`) and the children it finds under them;
    - a field whose children the code finds by name (`field.transform.FindChild("X")`) gets them.
    The engine makes placeholders for every other field."""
    src, top = class_body(ui)
    lines = ["# %s: made by src/Tools/build_patch.py from what src/%s.cs asks of its fields." % (ui, ui), "%s: UIPanel, %s" % (ui, ui)]
    asked = lambda name, index: r"(?:this\.)?%s%s\.(?:gameObject\.)?" % (name, index)
    children = lambda name, index: set(re.findall(asked(name, index) + r"transform\.Find(?:Child)?\s*\(\"([\w/]+)\"\)(?:\.gameObject)?(?:\.GetComponent<(\w+)>)?", src))
    for kind, field in re.findall(r"\bpublic\s+(\w+)\s+(\w+)\s*(?:=[^;]*)?;", top):
        found = children(field, "")
        comps = set(re.findall(asked(field, "") + r"GetComponent<(\w+)>", src)) - {kind, "Transform"}
        if kind in behaviours or found or comps:
            lines += ["%s: %s" % (field, ", ".join(sorted(comps | ({kind} - {"GameObject"})))), "set . %s.%s = ref %s" % (ui, field, field)]
            if kind == "UIScrollController":
                lines.append("%s/Item:" % field)
            lines += ["%s/%s: %s" % (field, child, comp) for child, comp in sorted(found)]
    consts = dict(re.findall(r"\bconst\s+int\s+(\w+)\s*=\s*(\d+)\s*;", src))
    for kind, field, count in re.findall(r"\bpublic\s+(\w+)\[\]\s+(\w+)\s*=\s*new\s+[\w.]+\[(\w+)\]", top):
        count = consts.get(count, count)
        if not count.isdigit():
            continue
        comps = set(re.findall(asked(field, r"\[[^\]]+\]") + r"GetComponent<(\w+)>", src)) - {kind}
        found = children(field, r"\[[^\]]+\]")
        if not comps and not found and kind not in behaviours:
            continue
        for i in range(int(count)):
            lines.append("%s%d: %s" % (field, i, ", ".join(sorted(comps | ({kind} - {"GameObject"})))))
            lines.append("set . %s.%s.%d = ref %s%d" % (ui, field, i, field, i))
            lines += ["%s%d/%s: %s" % (field, i, child, comp) for child, comp in sorted(found)]
    return "\n".join(lines) + "\n"


def main_avatars(assets):
    """For each prefab whose root holds a Bip01 (a base body that CombineManager dresses), its MainAvatar
    <Name>_mainAv.asset: serializedChunk as MainAvatar.Init and Serialize write it (src/MainAvatar.cs), the
    objects from the root, then those from Bip01, depth first in the prefab's order, each in its rest pose
    (the prefabs set no Transform: position 0, rotation identity, scale 1)."""
    avatars = {}
    for name, data in assets.items():
        if not name.endswith(".prefab"):
            continue
        children, root = {}, None
        for line in data.decode("utf-8-sig").split("\n"):
            line = line.strip()
            if not line or line.startswith("#") or line.startswith("set ") or ":" not in line:
                continue
            path = line.split(":", 1)[0].strip()
            if root is None:
                root = path
                continue
            parts = [p for p in path.split("/") if p and p != "."]
            parts = parts[1:] if parts[:1] == [root] else parts
            for i in range(len(parts)):
                siblings = children.setdefault("/".join(parts[:i]), [])
                if parts[i] not in siblings:
                    siblings.append(parts[i])
        if "Bip01" not in children.get("", []):
            continue
        def walk(path, label):
            yield label
            for child in children.get(path, []):
                yield from walk(path + "/" + child if path else child, child)
        def bones(names):
            out = struct.pack("<i", len(names))
            for bone in names:
                text = bone.encode("utf-8")
                n, prefix = len(text), b""
                while n >= 0x80:
                    prefix, n = prefix + bytes([n & 0x7F | 0x80]), n >> 7
                out += prefix + bytes([n]) + text + struct.pack("<3f4f3fi", 0, 0, 0, 0, 0, 0, 1, 1, 1, 1, 1)
            return out
        chunk = bones(list(walk("Bip01", "Bip01"))) + bones(list(walk("", root)))
        asset = os.path.splitext(name)[0] + "_mainAv"
        avatars[asset + ".asset"] = ("# Made by src/Tools/build_patch.py from %s.\n%s: MainAvatar\nset . MainAvatar.serializedChunk = %s\n"
                                     % (name, asset, base64.b64encode(chunk).decode())).encode("utf-8")
    return avatars


def game_version():
    """VersionConfig.VERSION, following constants it is set from (a string constant of any class in src)."""
    sources = "".join(strip_comments(read(os.path.join(SRC, f))) for f in sorted(os.listdir(SRC)) if f.endswith(".cs"))
    name = "VERSION"
    for _ in range(5):
        m = re.search(r"\bconst string %s\s*=\s*([^;]+);" % name, sources)
        if not m:
            break
        value = m.group(1).strip()
        if value.startswith('"'):
            return value.strip('"')
        name = value.split(".")[-1]
    sys.exit("VersionConfig.VERSION not found in src")


def write(path, data):
    os.makedirs(os.path.dirname(path), exist_ok=True)
    with open(path, "wb") as f:
        f.write(data if isinstance(data, bytes) else data.encode("utf-8"))


def asset_list(version, bundles):
    infos = {}
    for bundle, (data, assets) in bundles.items():
        md5, crc = hashlib.md5(data).hexdigest(), zlib.crc32(data)
        for name, path in assets:
            infos[name] = {"Name": name, "Path": path, "AssetName": bundle, "MD5": md5, "CRC": crc, "Size": len(data), "Late": False}
    return json.dumps({"Version": version, "Infos": infos}, ensure_ascii=False, indent=1)


def main():
    layouts, arrays = parse_layouts()
    maker = Table(layouts, parse_enums())
    tables = parse_tables()

    data_assets, data_list = {}, []
    for table, array in tables:
        if table + ".bytes" in data_assets:
            continue
        method = arrays[array]
        data_assets[table + ".bytes"] = maker.build(method, read_rows(table, method, maker))
        data_list.append((table, "Assets/ResourcesBuild/Data/%s.bytes" % table))
    loading = arrays["ReadLoadingDataArray"]
    write(os.path.join(RESOURCES, "Loading", "LoadingData_C.bytes"), maker.build(loading, read_rows("LoadingData_C", loading, maker)))

    ui_assets, ui_list, behaviours = {}, [], behaviour_classes()
    for ui in ui_names():
        name = "UI_" + ui[2:]
        path = os.path.join(TOOLS, "views", name + ".prefab")
        extra = os.path.join(TOOLS, "views", name + ".extra")
        view = read(path) if os.path.exists(path) else default_view(ui, behaviours) + (read(extra) if os.path.exists(extra) else "")
        ui_assets[name + ".prefab"] = view.encode("utf-8")
        ui_list.append((name, "Assets/ResourcesBuild/UI/%s.prefab" % name))

    bundles = {"DATA": (zip_assets(data_assets), data_list), "UI": (zip_assets(ui_assets), ui_list)}
    for bundle in sorted(os.listdir(os.path.join(TOOLS, "bundles"))):
        folder = os.path.join(TOOLS, "bundles", bundle)
        assets = {name: open(os.path.join(folder, name), "rb").read() for name in sorted(os.listdir(folder))}
        assets.update(main_avatars(assets))
        bundles[bundle] = (zip_assets(assets), [(os.path.splitext(n)[0], "Assets/ResourcesBuild/%s/%s" % (bundle, n)) for n in assets])
    base = {"DATA": bundles["DATA"]}

    version = game_version()
    write(os.path.join(TREE, "ResourcePath_ANDROID.txt"), json.dumps([{"ExeVer": version, "DataVer": DATA_VERSION}], indent=1))
    folder = os.path.join(TREE, DATA_VERSION)
    res = os.path.join(folder, "ResourcesAndroid")
    write(os.path.join(res, "ResourceList.txt"), asset_list(DATA_VERSION, bundles))
    # What the base package brings: RMSData downloads only what this list does not hold already.
    write(os.path.join(res, "LocalResourceList.txt"), asset_list("", base))
    write(os.path.join(res, "ServerList.txt"), json.dumps(SERVERS, ensure_ascii=False, indent=1))
    for bundle, (data, _) in bundles.items():
        write(os.path.join(res, bundle + ".unity3d"), zlib.compress(data))
    write(os.path.join(folder, "PatchDataList", "Android", "PatchDataList.txt"), asset_list(DATA_VERSION, base))
    write(os.path.join(folder, "PatchData", "Android", "DATA.zfp"), zfp([("DATA", base["DATA"][0])]))
    print("%d tables, %d views, data version %s for game version %s" % (len(data_list), len(ui_list), DATA_VERSION, version))


if __name__ == "__main__":
    main()

#!/bin/sh
# Stands in for the registry entries a Windows Java runtime installs (HKLM\SOFTWARE\JavaSoft\Java Runtime Environment:
# CurrentVersion, and JavaHome under that version), which 005's RegistryUtils reads to find bin\java.exe.
# Writes them in Mono's registry layout under <out>/registry (run with MONO_REGISTRY_PATH=<add-in folder>/registry),
# for this machine's java: JavaHome is <out>/jre, whose bin/java.exe runs this machine's java with the Windows
# path separators of its arguments turned into this system's.
set -e
out="$1"
java=$(readlink -f "$(command -v java)")
version=$("$java" -XshowSettings:properties -version 2>&1 | sed -n 's/^ *java\.specification\.version = //p')
mkdir -p "$out/jre/bin"
cat > "$out/jre/bin/java.exe" <<SCRIPT
#!/bin/sh
# Stands in for a Windows Java runtime's bin\\java.exe: runs this machine's java ($java).
for a in "\$@"; do set -- "\$@" "\$(printf '%s' "\$a" | tr '\\\\\\\\' '/')"; shift; done
exec "$java" "\$@"
SCRIPT
chmod +x "$out/jre/bin/java.exe"
key="$out/registry/LocalMachine/software/javasoft/java runtime environment"
mkdir -p "$key/$version"
printf '<values>\n<value name="CurrentVersion" type="string">%s</value>\n</values>\n' "$version" > "$key/values.xml"
printf '<values>\n<value name="JavaHome" type="string">%s</value>\n</values>\n' "$out/jre" > "$key/$version/values.xml"

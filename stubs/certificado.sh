#!/bin/bash
# STAND-IN (stub) for the ICP-Brasil A1 certificate of the issuer (an outside part: a real one
# is bought from an ICP-Brasil certification authority). It makes a self-signed certificate in
# the shape of an A1 (subject "CN=<name>:<CNPJ>", subjectAltName otherName 2.16.76.1.3.3 with
# the CNPJ, RSA 2048) and installs it, private key included, in Mono's CurrentUser "My" store,
# where WelmeLia.SchemaXML.Certificado.BuscaNome looks for it.
#
# Usage: stubs/certificado.sh [name [CNPJ [password]]]
#   defaults: "WELMELIA TESTE LTDA" 12345678000195 welmelia
# Idempotent: certificates of the store with the same subject are removed first.
# Set KEEP_PFX=/some/file.pfx to keep a copy of the PKCS#12 file.
set -euo pipefail

NOME="${1:-WELMELIA TESTE LTDA}"
CNPJ="${2:-12345678000195}"
SENHA="${3:-welmelia}"
SUBJECT="CN=${NOME}:${CNPJ}"
ANOS=5

for cmd in openssl certmgr xxd base64; do
    command -v "$cmd" >/dev/null || { echo "certificado.sh: $cmd not found" >&2; exit 1; }
done

TMP="$(mktemp -d)"
trap 'rm -rf "$TMP"' EXIT

# Remove what an earlier run installed (same subject): first its private key (Mono keeps it
# in keypairs/*.xml, found by the modulus), then the certificate (certmgr -del takes the
# "Unique Hash" that certmgr -list prints).
MONO_DIR="${XDG_CONFIG_HOME:-$HOME/.config}/.mono"
for cer in "$MONO_DIR"/certs/My/*.cer; do
    [ -f "$cer" ] || continue
    sujeito="$(openssl x509 -inform DER -in "$cer" -noout -subject -nameopt RFC2253,-esc_msb 2>/dev/null)" || continue
    [ "$sujeito" = "subject=$SUBJECT" ] || continue
    modulo="$(openssl x509 -inform DER -in "$cer" -noout -modulus | cut -d= -f2 | xxd -r -p | base64 -w0)"
    grep -lF "<Modulus>$modulo</Modulus>" "$MONO_DIR"/keypairs/*.xml 2>/dev/null | while read -r k; do rm -f "$k"; done || true
done
certmgr -list -c My 2>/dev/null | awk -v s="$SUBJECT" '
    /^ *Subject Name:/ { sub(/^ *Subject Name: */, ""); igual = ($0 == s) }
    /^ *Unique Hash:/ { if (igual) print $NF; igual = 0 }
' > "$TMP/antigos"
while read -r hash; do
    certmgr -del -c My "$hash" >/dev/null
done < "$TMP/antigos"

# Key. Mono quirk: when a part of the private key is a byte shorter than usual (the private
# exponent d of about 1 OpenSSL key in 50), certmgr stores it zero-padded and Mono's
# X509Certificate2 from the store then has no private key (HasPrivateKey false). So draw keys
# until every part has its full length (DER lengths: d 256+, p, q, dp, dq, qinv 128+).
for tentativa in $(seq 1 50); do
    openssl genrsa -out "$TMP/chave.pem" 2048 2>/dev/null
    set -- $(openssl rsa -in "$TMP/chave.pem" -traditional -outform DER 2>/dev/null \
        | openssl asn1parse -inform DER \
        | awk '/INTEGER/ { match($0, / l= *[0-9]+/); printf "%d ", substr($0, RSTART + 3, RLENGTH - 3) }')
    # version n e d p q dp dq qinv
    if [ "${4:-0}" -ge 256 ] && [ "${5:-0}" -ge 128 ] && [ "${6:-0}" -ge 128 ] \
        && [ "${7:-0}" -ge 128 ] && [ "${8:-0}" -ge 128 ] && [ "${9:-0}" -ge 128 ]; then
        break
    fi
    rm -f "$TMP/chave.pem"
done
[ -f "$TMP/chave.pem" ] || { echo "certificado.sh: no usable RSA key" >&2; exit 1; }

# Request.
openssl req -new -key "$TMP/chave.pem" -utf8 -out "$TMP/pedido.csr" \
    -subj "/CN=${NOME}:${CNPJ}" 2>/dev/null

# Self-signed with "openssl ca", the only way in OpenSSL 3.0 to set notBefore (yesterday).
touch "$TMP/index.txt"
echo "unique_subject = no" > "$TMP/index.txt.attr"
openssl rand -hex 16 > "$TMP/serial"
cat > "$TMP/ca.cnf" <<CNF
[ ca ]
default_ca = ac
[ ac ]
dir             = $TMP
database        = $TMP/index.txt
new_certs_dir   = $TMP
serial          = $TMP/serial
default_md      = sha256
policy          = politica
x509_extensions = a1
string_mask     = utf8only
utf8            = yes
[ politica ]
commonName = supplied
[ a1 ]
basicConstraints       = critical,CA:FALSE
keyUsage               = critical,digitalSignature,nonRepudiation,keyEncipherment
extendedKeyUsage       = clientAuth,emailProtection
subjectKeyIdentifier   = hash
authorityKeyIdentifier = keyid
subjectAltName         = otherName:2.16.76.1.3.3;UTF8:${CNPJ}
CNF
INICIO="$(date -u -d yesterday +%Y%m%d%H%M%SZ)"
FIM="$(date -u -d "+${ANOS} years" +%Y%m%d%H%M%SZ)"
openssl ca -batch -selfsign -notext -config "$TMP/ca.cnf" \
    -keyfile "$TMP/chave.pem" -in "$TMP/pedido.csr" -out "$TMP/cert.pem" \
    -startdate "$INICIO" -enddate "$FIM" 2>"$TMP/ca.log" || { cat "$TMP/ca.log" >&2; exit 1; }

# PKCS#12 with the legacy algorithms Mono reads.
openssl pkcs12 -export -inkey "$TMP/chave.pem" -in "$TMP/cert.pem" -name "${NOME}:${CNPJ}" \
    -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 \
    -passout "pass:${SENHA}" -out "$TMP/a1.pfx"

certmgr -importKey -c -p "$SENHA" My "$TMP/a1.pfx" >/dev/null
certmgr -add -c -p "$SENHA" My "$TMP/a1.pfx" >/dev/null

if [ -n "${KEEP_PFX:-}" ]; then cp "$TMP/a1.pfx" "$KEEP_PFX"; fi

echo "Installed in Mono's CurrentUser My store: ${SUBJECT} (valid $INICIO to $FIM)"
openssl x509 -in "$TMP/cert.pem" -noout -fingerprint -sha1

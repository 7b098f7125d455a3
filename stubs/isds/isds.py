#!/usr/bin/env python3
# Zástupce ISDS (Informační systém datových schránek), státních webových služeb datových schránek,
# které tu nejsou k mání. Obsluhuje jen operace SOAP, které projekt volá, v podobě, jakou čeká jeho klient
# (knihovny/belvanor/Belvanor.PDSNet: ISDSWS/Typy.cs a Common/MetodaVstupVystup.cs).
# Schránky a jejich uživatelé jsou v schranky.json vedle tohoto souboru; zprávy žijí jen v paměti.
# Spuštění: python3 stubs/isds/isds.py PORT   (naslouchá na 127.0.0.1:PORT, dokud se neukončí)

import base64
import itertools
import json
import os
import sys
import threading
import time
import xml.etree.ElementTree as ET
from datetime import datetime
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

NS = "http://isds.czechpoint.cz/v20"
SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
NIL = "{http://www.w3.org/2001/XMLSchema-instance}nil"
ET.register_namespace("soap", SOAP)
ET.register_namespace("isds", NS)

with open(os.path.join(os.path.dirname(os.path.abspath(__file__)), "schranky.json"), encoding="utf-8") as f:
    DATA = json.load(f)
SCHRANKY = {s["dbID"]: s for s in DATA["schranky"]}
ZPRAVY = {}  # dmID -> zpráva, slovník s klíči podle prvků ISDS
DALSI_ID = itertools.count(int(time.time()))  # od času spuštění, aby nový start nepoužil stejná dmID
ZAMEK = threading.Lock()

CESTY = {"CreateMessage": "/DS/dz", "MessageDownload": "/DS/dz",
         "GetListOfReceivedMessages": "/DS/dx", "GetListOfSentMessages": "/DS/dx", "GetDeliveryInfo": "/DS/dx",
         "FindDataBox": "/DS/df", "GetOwnerInfoFromLogin": "/DS/DsManage", "GetUserInfoFromLogin": "/DS/DsManage"}

# Názvy prvků v pořadí polí C# v Typy.cs.
VLASTNIK = ("dbID dbType ic pnFirstName pnMiddleName pnLastName pnLastNameAtBirth firmName biDate adCity adStreet "
            "adNumberInStreet adNumberInMunicipality adZipCode adState email telNumber dbState").split()
UZIVATEL = "pnFirstName pnLastName userID userType userPrivils".split()
STAZENA = ("dmID dbIDSender dmSender dmSenderAddress dbIDRecipient dmToHands dmAnnotation dmRecipientRefNumber "
           "dmSenderRefNumber dmRecipientIdent dmSenderIdent dmLegalTitleLaw dmLegalTitleYear dmLegalTitleSect "
           "dmLegalTitlePar dmLegalTitlePoint dmPersonalDelivery").split()
ZAZNAM = ("dmID dbIDSender dmSender dbIDRecipient dmRecipient dmAnnotation dmMessageStatus dmDeliveryTime "
          "dmAcceptanceTime").split()
DORUCENKA = "dmID dbIDSender dmSender dbIDRecipient dmRecipient dmAnnotation".split()
PODRETEZEC = {"firmName", "pnFirstName", "pnMiddleName", "pnLastName", "pnLastNameAtBirth", "adCity", "adStreet"}


def ted():
    return datetime.now().astimezone()


def q(nazev):
    return "{%s}%s" % (NS, nazev)


def hodnoty(prvek):
    """Podřízené prvky jako {název: text}; xsi:nil a prázdné vynechá (znamenají null)."""
    if prvek is None:
        return {}
    return {c.tag.split("}")[-1]: c.text for c in prvek if c.get(NIL) != "true" and c.text}


def cas(text):
    """xs:dateTime (bez posunu = místní čas) -> datetime s časovou zónou."""
    return None if text is None else datetime.fromisoformat(text).astimezone()


def vyber(zdroj, nazvy):
    return {n: zdroj.get(n) for n in nazvy}


def stav_dm(kod="0000", text="Provedeno úspěšně."):
    return {"dmStatusCode": kod, "dmStatusMessage": text}


def stav_db(kod="0000", text="Provedeno úspěšně."):
    return {"dbStatusCode": kod, "dbStatusMessage": text}


NEDOSTUPNA = stav_dm("1203", "Zpráva neexistuje nebo k ní nemáte přístup.")


def jmeno(s):
    return s.get("firmName") or " ".join(filter(None, (s.get("pnFirstName"), s.get("pnLastName"))))


def adresa(s):
    cisla = "/".join(filter(None, (s.get("adNumberInMunicipality"), s.get("adNumberInStreet"))))
    ulice = " ".join(filter(None, (s.get("adStreet"), cisla)))
    return ", ".join(filter(None, (ulice, " ".join(filter(None, (s.get("adZipCode"), s.get("adCity")))))))


def vlastnik(s):
    v = vyber(s, VLASTNIK)
    if v["biDate"]:
        v["biDate"] += "T00:00:00"  # klient ho čte jako xs:dateTime
    return v


def udalost(zprava, stav, popis):
    zprava["dmMessageStatus"] = stav
    zprava["dmEvents"].append({"dmEventTime": ted(), "dmEventDescr": popis})


def doruc_prihlasenim(schranka):
    """Přihlášení do schránky příjemce doručí zprávy, které v ní čekají (stav 4 -> 6)."""
    for z in ZPRAVY.values():
        if z["dbIDRecipient"] == schranka["dbID"] and z["dmMessageStatus"] == 4:
            z["dmAcceptanceTime"] = ted()
            udalost(z, 6, "EV4: Zpráva byla doručena přihlášením oprávněné osoby.")


def create_message(schranka, uzivatel, vstup):
    obalka = hodnoty(vstup.find(q("dmEnvelope")))
    prijemce = SCHRANKY.get(obalka.get("dbIDRecipient"))
    soubory = []
    for f in vstup.iterfind(q("dmFiles") + "/" + q("dmFile")):
        soubor = {"@" + k: v for k, v in f.attrib.items()}
        soubor["dmEncodedContent"] = base64.b64decode(f.findtext(q("dmEncodedContent")) or "")
        soubory.append(soubor)
    if prijemce is None:
        return {"dmStatus": stav_dm("1201", "Schránka příjemce neexistuje.")}
    if not soubory:
        return {"dmStatus": stav_dm("1202", "Zpráva neobsahuje žádný soubor.")}
    zprava = dict(obalka, dmID=str(next(DALSI_ID)), dbIDSender=schranka["dbID"], dmSender=jmeno(schranka),
                  dmSenderAddress=adresa(schranka), dmRecipient=jmeno(prijemce), dmFiles=soubory,
                  dmDeliveryTime=ted(), dmAcceptanceTime=None, dmEvents=[])
    udalost(zprava, 1, "EV0: Zpráva byla podána.")
    udalost(zprava, 4, "EV5: Zpráva byla dodána do schránky příjemce.")
    ZPRAVY[zprava["dmID"]] = zprava
    return {"dmID": zprava["dmID"], "dmStatus": stav_dm()}


def message_download(schranka, uzivatel, vstup):
    z = ZPRAVY.get(hodnoty(vstup).get("dmID"))
    if z is None or z["dbIDRecipient"] != schranka["dbID"]:
        return {"dmStatus": NEDOSTUPNA}
    if z["dmMessageStatus"] < 7:
        udalost(z, 7, "Zpráva byla stažena (přečtena) příjemcem.")
    dm = dict(vyber(z, STAZENA), dmFiles={"dmFile": z["dmFiles"]})
    return {"dmReturnedMessage": {"dmDm": dm, **vyber(z, ["dmDeliveryTime", "dmAcceptanceTime"])},
            "dmStatus": stav_dm()}


def seznam(schranka, vstup, strana):
    v = hodnoty(vstup)
    od, do = cas(v.get("dmFromTime")), cas(v.get("dmToTime"))
    filtr = int(v.get("dmStatusFilter", -1))  # bit 1 << n vybere stav n, -1 všechny
    zpravy = [z for z in ZPRAVY.values() if z[strana] == schranka["dbID"]
              and (od is None or od <= z["dmDeliveryTime"]) and (do is None or z["dmDeliveryTime"] <= do)
              and (filtr == -1 or filtr >> z["dmMessageStatus"] & 1)]
    zacatek = max(int(v.get("dmOffset", 1)), 1) - 1  # dmOffset počítá od 1
    zpravy = zpravy[zacatek:zacatek + int(v["dmLimit"])] if "dmLimit" in v else zpravy[zacatek:]
    return {"dmRecords": {"dmRecord": [vyber(z, ZAZNAM) for z in zpravy]}, "dmStatus": stav_dm()}


def get_delivery_info(schranka, uzivatel, vstup):
    z = ZPRAVY.get(hodnoty(vstup).get("dmID"))
    if z is None or schranka["dbID"] not in (z["dbIDSender"], z["dbIDRecipient"]):
        return {"dmStatus": NEDOSTUPNA}
    return {"dmDelivery": {"dmDm": vyber(z, DORUCENKA),
                           **vyber(z, ["dmDeliveryTime", "dmAcceptanceTime", "dmMessageStatus"]),
                           "dmEvents": {"dmEvent": z["dmEvents"]}},
            "dmStatus": stav_dm()}


def odpovida(schranka, pole, hledane):
    hodnota, hledane = str(schranka.get(pole, "")).casefold(), hledane.strip().casefold()
    if pole == "biDate":
        return hodnota[:10] == hledane[:10]
    if pole == "ic":  # projekt převádí IČ přes číslo a ztrácí úvodní nuly
        return hodnota.lstrip("0") == hledane.lstrip("0")
    return hledane in hodnota if pole in PODRETEZEC else hodnota == hledane


def find_data_box(schranka, uzivatel, vstup):
    hledani = hodnoty(vstup.find(q("dbOwnerInfo")))
    hledani.pop("dbState", None)
    if "dbID" in hledani:
        nalez = [SCHRANKY[hledani["dbID"]]] if hledani["dbID"] in SCHRANKY else []
    else:
        nalez = [s for s in SCHRANKY.values() if all(odpovida(s, k, v) for k, v in hledani.items())]
    if not nalez:
        return {"dbStatus": stav_db("0002", "Nebyla nalezena žádná schránka odpovídající zadání.")}
    limit = DATA["limitVyhledani"]
    stav = stav_db() if len(nalez) <= limit else stav_db(
        "0003", "Nalezeno víc schránek, než je limit (%d); výsledek byl zkrácen." % limit)
    return {"dbResults": {"dbOwnerInfo": [vlastnik(s) for s in nalez[:limit]]}, "dbStatus": stav}


OPERACE = {
    "CreateMessage": create_message,
    "MessageDownload": message_download,
    "GetListOfReceivedMessages": lambda s, u, v: seznam(s, v, "dbIDRecipient"),
    "GetListOfSentMessages": lambda s, u, v: seznam(s, v, "dbIDSender"),
    "GetDeliveryInfo": get_delivery_info,
    "FindDataBox": find_data_box,
    "GetOwnerInfoFromLogin": lambda s, u, v: {"dbOwnerInfo": vlastnik(s), "dbStatus": stav_db()},
    "GetUserInfoFromLogin": lambda s, u, v: {"dbUserInfo": vyber(u, UZIVATEL), "dbStatus": stav_db()},
}


def prvek(nazev, hodnota):
    """Prvek nazev z hodnoty: slovník = podřízené prvky ("@x" = atribut x), seznam = opakovaný prvek, None = vynechán."""
    e = ET.Element(q(nazev))
    if isinstance(hodnota, dict):
        for k, v in hodnota.items():
            if k.startswith("@"):
                e.set(k[1:], v)
            else:
                e.extend(prvek(k, h) for h in (v if isinstance(v, list) else [v]) if h is not None)
    elif isinstance(hodnota, datetime):
        e.text = hodnota.isoformat()
    elif isinstance(hodnota, bytes):
        e.text = base64.b64encode(hodnota).decode("ascii")
    else:
        e.text = str(hodnota)
    return e


def obalka(obsah):
    env = ET.Element("{%s}Envelope" % SOAP)
    ET.SubElement(env, "{%s}Body" % SOAP).append(obsah)
    return ET.tostring(env, encoding="utf-8", xml_declaration=True)


def chyba_soap(kod, text):
    fault = ET.Element("{%s}Fault" % SOAP)
    ET.SubElement(fault, "faultcode").text = kod
    ET.SubElement(fault, "faultstring").text = text
    return obalka(fault)


class Obsluha(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"  # keep-alive a Expect: 100-continue, jak je používá HttpWebRequest v .NET

    def do_POST(self):
        telo = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        prihlaseni = self.prihlasit()
        if prihlaseni is None:
            self.send_response(401)
            self.send_header("WWW-Authenticate", 'Basic realm="ISDS"')
            self.send_header("Content-Length", "0")
            self.end_headers()
            return
        try:
            vstup = ET.fromstring(telo).find("{%s}Body" % SOAP)[0]
            operace = vstup.tag.split("}")[-1]
            if vstup.tag != q(operace) or CESTY.get(operace) != self.path.split("?")[0]:
                return self.odpovedet(500, chyba_soap("soap:Client", "Operace %s na adrese %s neexistuje."
                                                      % (operace, self.path)))
            with ZAMEK:
                doruc_prihlasenim(prihlaseni[0])
                vystup = OPERACE[operace](*prihlaseni, vstup)
        except Exception as e:
            return self.odpovedet(500, chyba_soap("soap:Server", "Chyba zpracování dotazu: %r" % e))
        self.odpovedet(200, obalka(prvek(operace + "Response", vystup)))

    def prihlasit(self):
        """(schránka, uživatel) přihlášení HTTP Basic, nebo None."""
        druh, _, udaje = self.headers.get("Authorization", "").partition(" ")
        if druh.lower() != "basic":
            return None
        try:
            login, _, heslo = base64.b64decode(udaje).decode("utf-8").partition(":")
        except ValueError:
            return None
        for s in SCHRANKY.values():
            for u in s["users"]:
                if u["login"] == login and u["password"] == heslo:
                    return s, u
        return None

    def odpovedet(self, kod, data):
        self.send_response(kod)
        self.send_header("Content-Type", "text/xml; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1])), Obsluha).serve_forever()

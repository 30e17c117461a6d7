#!/usr/bin/env python3
"""Stand-in for the outside services that BoardAdapters reads and that can't be reached from here:
OData v4 (/odata/) and v3 (/odata3/), REST files (/rest/), the Salesforce partner SOAP API
(/services/Soap/u/32.0), Yahoo's YQL (/yql) and Google BigQuery v2 (/bigquery/v2/).
Every answer is computed from the request and the data under stubs/data/.

    python3 stubs/server.py [port]      (default 8790, on 127.0.0.1)
"""
import base64
import json
import os
import re
import sqlite3
import sys
import uuid
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, unquote, urlsplit
from xml.etree import ElementTree
from xml.sax.saxutils import escape, quoteattr

DATA = os.path.join(os.path.dirname(os.path.abspath(__file__)), "data")


def load(name):
    with open(os.path.join(DATA, name), encoding="utf-8") as f:
        return json.load(f)


class Answer(Exception):
    """An HTTP answer other than 200, raised from deep in a handler."""

    def __init__(self, status, body, content_type="application/json"):
        super().__init__(status)
        self.status, self.body, self.content_type = status, body, content_type


# ---------------------------------------------------------------- OData
ODATA = load("odata.json")


def odata_metadata(v4):
    ns, out = ODATA["namespace"], []
    for name, t in ODATA["types"].items():
        props = "".join('<Property Name="%s" Type="%s"/>' % p for p in t["properties"].items())
        navs = ""
        for nav, n in t["navigation"].items():
            target = ns + "." + n["type"]
            if v4:
                navs += '<NavigationProperty Name="%s" Type="%s"/>' % (nav, "Collection(%s)" % target if n["many"] else target)
            else:
                navs += '<NavigationProperty Name="%s" Relationship="%s.%s_%s" FromRole="%s" ToRole="%s"/>' % (nav, ns, name, nav, name, nav)
        out.append('<EntityType Name="%s"><Key><PropertyRef Name="%s"/></Key>%s%s</EntityType>' % (name, t["key"], props, navs))
    sets = "".join('<EntitySet Name="%s" EntityType="%s.%s"/>' % (t["set"], ns, name) for name, t in ODATA["types"].items())
    if v4:
        return ('<?xml version="1.0" encoding="utf-8"?><edmx:Edmx Version="4.0" xmlns:edmx="http://docs.oasis-open.org/odata/ns/edmx">'
                '<edmx:DataServices><Schema Namespace="%s" xmlns="http://docs.oasis-open.org/odata/ns/edm">%s'
                '<EntityContainer Name="%s">%s</EntityContainer></Schema></edmx:DataServices></edmx:Edmx>') % (ns, "".join(out), ODATA["container"], sets)
    return ('<?xml version="1.0" encoding="utf-8"?><edmx:Edmx Version="1.0" xmlns:edmx="http://schemas.microsoft.com/ado/2007/06/edmx">'
            '<edmx:DataServices m:DataServiceVersion="3.0" xmlns:m="http://schemas.microsoft.com/ado/2007/08/dataservices/metadata">'
            '<Schema Namespace="%s" xmlns="http://schemas.microsoft.com/ado/2009/11/edm">%s'
            '<EntityContainer Name="%s" m:IsDefaultEntityContainer="true">%s</EntityContainer></Schema></edmx:DataServices></edmx:Edmx>') % (
                ns, "".join(out), ODATA["container"], sets)


def odata_error(status, message):
    return Answer(status, json.dumps({"error": {"code": "", "message": message}}))


def odata_type_of_set(name):
    for type_name, t in ODATA["types"].items():
        if t["set"] == name:
            return type_name
    raise odata_error(404, "Resource not found for the segment '%s'." % name)


def odata_related(type_name, entity, nav):
    n = ODATA["types"][type_name]["navigation"].get(nav)
    if n is None:
        raise odata_error(400, "Could not find a property named '%s'." % nav)
    target = ODATA["data"][ODATA["types"][n["type"]]["set"]]
    related = [dict(e) for e in target if e[n["to"]] == entity[n["from"]]]
    return n["type"], (related if n["many"] else (related[0] if related else None))


def odata(path, query, v4, base):
    """Resolves Set, Set(key), Set(key)/Nav and /$count, then $skip, $top and $expand."""
    segments = [s for s in path.split("/") if s]
    if segments == ["$metadata"]:
        return odata_metadata(v4), "application/xml"
    if not segments:
        sets = [{"name": t["set"], "url": t["set"]} for t in ODATA["types"].values()]
        return json.dumps({"value": sets}), "application/json"
    count = segments[-1] == "$count"
    if count:
        segments = segments[:-1]
    m = re.match(r"^(\w+)(?:\((.+)\))?$", segments[0])
    if not m:
        raise odata_error(400, "Bad segment " + segments[0])
    type_name = odata_type_of_set(m.group(1))
    result = [dict(e) for e in ODATA["data"][m.group(1)]]
    if m.group(2) is not None:
        key = ODATA["types"][type_name]["key"]
        result = [e for e in result if str(e[key]) == m.group(2).strip("'")]
        if not result:
            raise odata_error(404, "Resource not found.")
        result = result[0]
    for nav in segments[1:]:
        if isinstance(result, list):
            raise odata_error(400, "A key is needed before " + nav)
        type_name, result = odata_related(type_name, result, nav)
    if count:
        return str(len(result) if isinstance(result, list) else 1), "text/plain"
    items = result if isinstance(result, list) else [result]
    if isinstance(result, list):
        skip = int(query.get("$skip", ["0"])[0])
        top = query.get("$top")
        items = items[skip:skip + int(top[0])] if top else items[skip:]
    for nav in [n.strip() for n in query.get("$expand", [""])[0].split(",") if n.strip()]:
        for e in items:
            e[nav] = odata_related(type_name, e, nav)[1]
    context = base + "$metadata#" + m.group(1)
    if isinstance(result, list):
        body = {"@odata.context" if v4 else "odata.metadata": context, "value": items}
        if not v4 and query.get("$inlinecount") == ["allpages"]:
            body["odata.count"] = str(len(result))
    else:
        body = dict(items[0])
        body["@odata.context" if v4 else "odata.metadata"] = context + "/$entity" if v4 else context + "/@Element"
    return json.dumps(body), "application/json"


# ---------------------------------------------------------------- REST
def rest(path, query, form, headers):
    """Serves the files of data/rest; those under private/ only with the credentials of the data."""
    file = os.path.normpath(os.path.join(DATA, "rest", path))
    if not file.startswith(os.path.join(DATA, "rest") + os.sep) or not os.path.isfile(file):
        raise Answer(404, json.dumps({"error": "not found: " + path}))
    if path.startswith("private/"):
        cred = load("rest-credentials.json")
        basic = "Basic " + base64.b64encode(("%s:%s" % (cred["username"], cred["password"])).encode()).decode()
        params = dict(query, **form)
        by_query = all(params.get(k) == [v] for k, v in cred["query"].items())
        if headers.get("Authorization") != basic and not by_query:
            raise Answer(401, json.dumps({"error": "unauthorized"}))
    with open(file, encoding="utf-8") as f:
        return f.read(), "application/xml" if file.endswith(".xml") else "application/json"


# ---------------------------------------------------------------- Salesforce partner SOAP API
SF = load("salesforce.json")
SF_SESSIONS = set()
SF_CURSORS = {}
SF_BATCH = 2
SOAP = "http://schemas.xmlsoap.org/soap/envelope/"
PARTNER = "urn:partner.soap.sforce.com"


def sf_envelope(body):
    return ('<?xml version="1.0" encoding="UTF-8"?><soapenv:Envelope xmlns:soapenv="%s" xmlns="%s" '
            'xmlns:xsi="http://www.w3.org/2001/XMLSchema-instance" xmlns:sf="urn:sobject.partner.soap.sforce.com">'
            '<soapenv:Body>%s</soapenv:Body></soapenv:Envelope>') % (SOAP, PARTNER, body)


def sf_fault(code, message):
    body = "<soapenv:Fault><faultcode>sf:%s</faultcode><faultstring>%s: %s</faultstring></soapenv:Fault>" % (code, code, escape(message))
    return Answer(500, sf_envelope(body), "text/xml; charset=utf-8")


def sf_children(obj, record, relation, fields):
    """A child relationship subquery: the related records as a nested QueryResult, nil when there are none."""
    rel = SF["objects"][obj]["children"][relation]
    children = [r for r in SF["objects"][rel["object"]]["records"] if r[rel["field"]] == record["Id"]]
    if not children:
        return '<sf:%s xsi:nil="true"/>' % relation
    records = "".join('<records xsi:type="sf:sObject">%s</records>' % sf_record(rel["object"], r, fields) for r in children)
    return ('<sf:%s xsi:type="QueryResult"><done>true</done><queryLocator xsi:nil="true"/>%s<size>%d</size></sf:%s>'
            % (relation, records, len(children), relation))


def sf_record(obj, record, fields):
    """One record as the partner API writes it: sf:type, sf:Id, then the fields, a relationship as a nested sObject,
    a subquery (relation, fields) as a nested QueryResult."""
    out, nested = ["<sf:type>%s</sf:type><sf:Id>%s</sf:Id>" % (obj, record["Id"])], {}
    for field in fields:
        if isinstance(field, tuple):
            out.append(sf_children(obj, record, *field))
        elif "." in field:
            relation, inner = field.split(".", 1)
            if relation not in nested:
                nested[relation] = (len(out), [])
                out.append("")
            nested[relation][1].append(inner)
        else:
            out.append("<sf:%s>%s</sf:%s>" % (field, escape(str(record[field])), field))
    for relation, (position, inner) in nested.items():
        rel = SF["objects"][obj]["relations"][relation]
        parent = next(r for r in SF["objects"][rel["object"]]["records"] if r["Id"] == record[rel["field"]])
        out[position] = '<sf:%s xsi:type="sf:sObject">%s</sf:%s>' % (relation, sf_record(rel["object"], parent, inner), relation)
    return "".join(out)


def sf_query(soql):
    subqueries = []
    soql = re.sub(r"\(\s*SELECT\s+([^()]+?)\s+FROM\s+(\w+)\s*\)", lambda s: "(%d)" % (subqueries.append(s.groups()) or len(subqueries) - 1),
                  soql, flags=re.I)
    m = re.match(r"^\s*SELECT\s+(.+?)\s+FROM\s+(\w+)(?:\s+WHERE\s+(\w+)\s*=\s*'([^']*)')?(?:\s+LIMIT\s+(\d+))?\s*$", soql, re.I | re.S)
    if not m:
        raise sf_fault("MALFORMED_QUERY", "unexpected token in " + soql)
    fields = [f.strip() for f in m.group(1).split(",")]
    obj = next((o for o in SF["objects"] if o.lower() == m.group(2).lower()), None)
    if obj is None:
        raise sf_fault("INVALID_TYPE", "sObject type '%s' is not supported." % m.group(2))
    relations, children = SF["objects"][obj].get("relations", {}), SF["objects"][obj].get("children", {})
    for i, field in enumerate(fields):
        sub = re.match(r"^\((\d+)\)$", field)
        if sub:
            inner, relation = subqueries[int(sub.group(1))]
            fields[i] = (relation, [f.strip() for f in inner.split(",")])
            if relation not in children or any(f not in SF["objects"][children[relation]["object"]]["fields"] for f in fields[i][1]):
                raise sf_fault("INVALID_FIELD", "Didn't understand relationship '%s' in FROM part of query call." % relation)
            continue
        relation, _, inner = field.rpartition(".")
        owner = relations[relation]["object"] if relation in relations else (obj if not relation else None)
        if owner is None or inner not in SF["objects"][owner]["fields"]:
            raise sf_fault("INVALID_FIELD", "No such column '%s' on entity '%s'." % (field, obj))
    records = SF["objects"][obj]["records"]
    if m.group(3):
        records = [r for r in records if str(r.get(m.group(3))) == m.group(4)]
    if m.group(5):
        records = records[:int(m.group(5))]
    return ['<records xsi:type="sf:sObject">%s</records>' % sf_record(obj, r, fields) for r in records]


def sf_batch(records, total):
    batch, rest = records[:SF_BATCH], records[SF_BATCH:]
    locator = '<queryLocator xsi:nil="true"/>'
    if rest:
        key = uuid.uuid4().hex[:15]
        SF_CURSORS[key] = (rest, total)
        locator = "<queryLocator>%s</queryLocator>" % key
    return "<result><done>%s</done>%s%s<size>%d</size></result>" % ("false" if rest else "true", locator, "".join(batch), total)


def salesforce(body, host):
    root = ElementTree.fromstring(body)
    call = root.find("{%s}Body" % SOAP)[0]
    name = call.tag.split("}")[-1]
    arg = lambda n: [e.text or "" for e in call if e.tag.split("}")[-1] == n]
    if name == "login":
        user = next((u for u in SF["users"] if u["username"] == arg("username")[0]), None)
        if user is None or arg("password")[0] != user["password"] + user["token"]:
            raise sf_fault("INVALID_LOGIN", "Invalid username, password, security token; or user locked out.")
        session = uuid.uuid4().hex
        SF_SESSIONS.add(session)
        result = ("<result><passwordExpired>false</passwordExpired><serverUrl>http://%s/services/Soap/u/32.0/00D000000000001</serverUrl>"
                  "<sessionId>%s</sessionId></result>") % (host, session)
        return sf_envelope("<loginResponse>%s</loginResponse>" % result)
    session = root.find(".//{%s}SessionHeader/{%s}sessionId" % (PARTNER, PARTNER))
    if session is None or session.text not in SF_SESSIONS:
        raise sf_fault("INVALID_SESSION_ID", "Invalid Session ID found in SessionHeader: Illegal Session")
    if name == "logout":
        SF_SESSIONS.discard(session.text)
        return sf_envelope("<logoutResponse/>")
    if name in ("query", "queryAll"):
        records = sf_query(arg("queryString")[0])
        result = sf_batch(records, len(records))
    elif name == "queryMore":
        if arg("queryLocator")[0] not in SF_CURSORS:
            raise sf_fault("INVALID_QUERY_LOCATOR", "invalid query locator")
        result = sf_batch(*SF_CURSORS.pop(arg("queryLocator")[0]))
    elif name == "describeGlobal":
        result = "<result>%s</result>" % "".join("<sobjects><name>%s</name></sobjects>" % o for o in SF["objects"])
    elif name == "describeSObjects":
        result = ""
        for obj in arg("sObjectType"):
            if obj not in SF["objects"]:
                raise sf_fault("INVALID_TYPE", "sObject type '%s' is not supported." % obj)
            result += "<result><name>%s</name>%s</result>" % (obj, "".join("<fields><name>%s</name></fields>" % f for f in SF["objects"][obj]["fields"]))
    else:
        raise sf_fault("UNKNOWN_EXCEPTION", "unsupported call " + name)
    return sf_envelope("<%sResponse>%s</%sResponse>" % (name, result, name))


# ---------------------------------------------------------------- YQL
YQL = load("yql.json")


def yql(query):
    q = query.get("q", [""])[0]
    m = re.match(r'^\s*select \* from ([\w.]+) where (\w+)\s*(?:in\s*\((.*)\)|=\s*"([^"]*)")\s*$', q, re.I)
    if not m or m.group(1) not in YQL or YQL[m.group(1)]["key"] != m.group(2):
        raise Answer(400, '<?xml version="1.0" encoding="UTF-8"?><error><description>Query syntax error(s) [%s]</description></error>' % escape(q),
                     "application/xml")
    table = YQL[m.group(1)]
    keys = re.findall(r'"([^"]*)"', m.group(3)) if m.group(3) is not None else [m.group(4)]
    rows = [r for k in keys for r in table["rows"] if r[table["match"]].lower() == k.lower()]
    out = ""
    for r in rows:
        attrs = "".join(" %s=%s" % (a, quoteattr(r[a])) for a in table["attributes"])
        out += "<%s%s>%s</%s>" % (table["element"], attrs,
                                  "".join("<%s>%s</%s>" % (k, escape(v), k) for k, v in r.items() if k not in table["attributes"]), table["element"])
    return ('<?xml version="1.0" encoding="UTF-8"?><query xmlns:yahoo="http://www.yahooapis.com/v1/base.rng" yahoo:count="%d" '
            'yahoo:lang="en-US"><results>%s</results></query>') % (len(rows), out), "application/xml"


# ---------------------------------------------------------------- BigQuery v2
BQ = load("bigquery.json")
BQ_JOBS = {}
BQ_PAGE = 2


def bq_error(status, message):
    return Answer(status, json.dumps({"error": {"code": status, "message": message, "errors": [{"message": message}]}}))


def bq_page(job, token):
    """A page of BQ_PAGE rows of a finished job, from the row its token names; rows and pageToken as the API leaves them out."""
    project, fields, rows = BQ_JOBS[job]
    start = int(token or 0)
    page = {"schema": {"fields": fields}, "totalRows": str(len(rows)), "jobComplete": True,
            "jobReference": {"projectId": project, "jobId": job}}
    if rows[start:start + BQ_PAGE]:
        page["rows"] = rows[start:start + BQ_PAGE]
    if start + BQ_PAGE < len(rows):
        page["pageToken"] = str(start + BQ_PAGE)
    return page


def bigquery(method, path, body, query):
    m = re.match(r"^projects/([^/]+)/(?:datasets/([^/]+)/tables(?:/([^/]+))?|queries(?:/([^/]+))?)$", path)
    if not m:
        raise bq_error(404, "Not found: " + path)
    project, dataset, table, job = m.groups()
    if project not in BQ:
        raise bq_error(404, "Not found: Project " + project)
    if dataset is not None:
        if dataset not in BQ[project]:
            raise bq_error(404, "Not found: Dataset %s:%s" % (project, dataset))
        if table is None:
            tables = [{"kind": "bigquery#table", "id": "%s:%s.%s" % (project, dataset, t),
                       "tableReference": {"projectId": project, "datasetId": dataset, "tableId": t}} for t in BQ[project][dataset]]
            return dict({"kind": "bigquery#tableList", "totalItems": len(tables)}, **({"tables": tables} if tables else {}))
        if table not in BQ[project][dataset]:
            raise bq_error(404, "Not found: Table %s:%s.%s" % (project, dataset, table))
        return {"kind": "bigquery#table", "tableReference": {"projectId": project, "datasetId": dataset, "tableId": table},
                "schema": {"fields": BQ[project][dataset][table]["schema"]}}
    if job is not None:
        if job not in BQ_JOBS:
            raise bq_error(404, "Not found: Job %s:%s" % (project, job))
        return dict(bq_page(job, query.get("pageToken", [None])[0]), kind="bigquery#getQueryResultsResponse")
    if method != "POST":
        raise bq_error(405, "jobs.query takes POST")
    db = sqlite3.connect(":memory:")
    types = {}
    for ds, tables in BQ[project].items():
        for t, content in tables.items():
            columns = [f["name"] for f in content["schema"]]
            types.update({f["name"]: f["type"] for f in content["schema"]})
            db.execute('CREATE TABLE "%s:%s.%s" (%s)' % (project, ds, t, ", ".join('"%s"' % c for c in columns)))
            db.executemany('INSERT INTO "%s:%s.%s" VALUES (%s)' % (project, ds, t, ", ".join("?" * len(columns))), content["rows"])
    try:
        cursor = db.execute(json.loads(body or "{}").get("query", ""))
    except sqlite3.Error as e:
        raise bq_error(400, "Invalid query: %s" % e)
    fields = [{"name": d[0], "type": types.get(d[0], "STRING")} for d in cursor.description]
    job = "job_" + uuid.uuid4().hex
    BQ_JOBS[job] = (project, fields, [{"f": [{"v": None if v is None else str(v)} for v in row]} for row in cursor.fetchall()])
    return dict(bq_page(job, None), kind="bigquery#queryResponse")


# ---------------------------------------------------------------- HTTP
class Handler(BaseHTTPRequestHandler):
    protocol_version = "HTTP/1.1"

    def answer(self, status, body, content_type):
        data = body.encode("utf-8")
        self.send_response(status)
        self.send_header("Content-Type", content_type if "charset" in content_type else content_type + "; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def route(self, method):
        url = urlsplit(self.path)
        path, query = unquote(url.path), parse_qs(url.query, keep_blank_values=True)
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length).decode("utf-8") if length else ""
        host = self.headers.get("Host", "127.0.0.1")
        try:
            if path.startswith("/odata/") or path.startswith("/odata3/"):
                v4 = path.startswith("/odata/")
                prefix = "/odata/" if v4 else "/odata3/"
                return self.answer(200, *odata(path[len(prefix):], query, v4, "http://%s%s" % (host, prefix)))
            if path.startswith("/rest/"):
                form = parse_qs(body) if "form-urlencoded" in self.headers.get("Content-Type", "") else {}
                return self.answer(200, *rest(path[len("/rest/"):], query, form, self.headers))
            if path.startswith("/services/Soap/u/32.0") and method == "POST":
                return self.answer(200, salesforce(body, host), "text/xml; charset=utf-8")
            if path == "/yql":
                return self.answer(200, *yql(query))
            if path.startswith("/bigquery/v2/"):
                return self.answer(200, json.dumps(bigquery(method, path[len("/bigquery/v2/"):], body, query)), "application/json")
            raise Answer(404, json.dumps({"error": "not found: " + path}))
        except Answer as a:
            self.answer(a.status, a.body, a.content_type)
        except Exception as e:  # a request the stand-in can't read
            self.answer(400, json.dumps({"error": "%s: %s" % (type(e).__name__, e)}), "application/json")

    def do_GET(self):
        self.route("GET")

    def do_POST(self):
        self.route("POST")

    def log_message(self, *args):
        pass


if __name__ == "__main__":
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 8790
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    print("stand-in services on http://127.0.0.1:%d/" % port, flush=True)
    server.serve_forever()

<?php
// Stand-in for the launcher's content host: serves the catalogue files of this folder, fills
// in its own address where a file names it ({SERVEUR}), answers "404: Not Found" for a missing
// file as the host does, and sends archives at a modest rate, as a distant host would.
$chemin = __DIR__ . rawurldecode(parse_url($_SERVER['REQUEST_URI'], PHP_URL_PATH));
$extension = pathinfo($chemin, PATHINFO_EXTENSION);
if ($extension === 'php' || $extension === 'png') {
    return false;
}
if (!is_file($chemin)) {
    http_response_code(404);
    echo '404: Not Found';
} elseif ($extension === 'zip') {
    header('Content-Type: application/zip');
    header('Content-Length: ' . filesize($chemin));
    $fichier = fopen($chemin, 'rb');
    while (!feof($fichier)) {
        echo fread($fichier, 8192);
        flush();
        usleep(50000);
    }
} else {
    echo str_replace('{SERVEUR}', 'http://' . $_SERVER['HTTP_HOST'] . '/', file_get_contents($chemin));
}
